/*
 * Extends the DicomObjects DicomImage with the state a viewer keeps for each image: selection,
 * window/level presets, presentation states, label lists, pending flip and rotate requests, and
 * saved zoom and scroll. Nearly every member is a plain get/set pair with no logic, so callers own
 * the meaning and consistency of this state. ImageReset is the one real operation: it builds a
 * fresh image from the current data set, carries most of the stored state across, and returns the
 * new object while leaving this one untouched. FormattedName runs the inherited Name through the
 * shared person-name formatter.
 */
using System.Collections.Generic;
using System.Drawing;

using DicomObjects;
using DicomObjects.Enums;


namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for RALNEZODicomImage.
    /// </summary>
    public class RALNEZODicomImage : DicomImage
    {

        

        /// <summary>
        /// The selection label and its index are stored side by side, and nothing here checks that
        /// the index refers to that label.
        /// </summary>
        private DicomLabel _selectionLabel;
        private int _selectionLabelIndex;
        /// <summary>
        /// Starts as an empty RectangleF, with all coordinates and sizes zero.
        /// </summary>
        private RectangleF _selectionArea = new RectangleF();
        /// <summary>
        /// Links the image to its series node; ImageReset passes it to the new image so the link
        /// survives a reset.
        /// </summary>
        private SeriesNode _seriesTag;
        /// <summary>
        /// Both flags start false and change only when callers set them.
        /// </summary>
        private bool _isLoaded;
        private bool _NeedsDisplay;
        /// <summary>
        /// Stays empty unless the file-name constructor or a caller sets it; the other constructors
        /// leave it empty.
        /// </summary>
        private string _instancePath = "";
        /// <summary>
        /// List fields are created for each instance, but their setters replace the whole list, and
        /// ImageReset hands the same list objects to the new image.
        /// </summary>
        private List<string> _VOILutTable = new List<string>();
        private float _levelShiftRange;
        private List<WindowLevel> _WindowLevelTable = new List<WindowLevel>();
        private DicomLabel _WindowLevelLabel;
        /// <summary>
        /// A plain integer with no bounds check; nothing here ties it to WindowLevelTable.
        /// </summary>
        private int _WindowLevelInUse;
        private DicomDataSetCollection _GSPresentationStates = new DicomDataSetCollection();
        /// <summary>
        /// The reset and VOI-reset flags are request markers for callers; ImageReset does not carry
        /// them over, so both are false on the new image.
        /// </summary>
        private bool _needsReset;
        private bool _VOIResetNeeded;
        /// <summary>
        /// Each flip and rotate request is a flag plus a long counter; this class never reads them,
        /// and ImageReset leaves all eight at false or 0 on the new image.
        /// </summary>
        private bool _FlipHorizontalNeeded;
        private long _FlipHorizontalNeededCount;
        private bool _FlipVerticalNeeded;
        private long _FlipVerticalNeededCount;
        private bool _RotateLeftNeeded;
        private long _RotateLeftNeededCount;
        private bool _RotateRightNeeded;
        private long _RotateRightNeededCount;
        /// <summary>
        /// Null until a caller stores a data set; ImageReset does not copy it, so the new image
        /// starts with null here.
        /// </summary>
        private DicomDataSet _presentationStateApplied;
        /// <summary>
        /// Starts at 0 and, unlike PresentationStateApplied, is copied by ImageReset.
        /// </summary>
        private int _currentPresentationstate;
        private List<DicomLabel> _mitraLabelTable = new List<DicomLabel>();
        /// <summary>
        /// The only field that starts true, so these labels count as displayed until a caller turns
        /// them off.
        /// </summary>
        private bool _isMitraLabelDisplayed = true;
        private List<DicomLabel> _labelTable = new List<DicomLabel>();
        /// <summary>
        /// Saved zoom starts at 0 and the saved scroll offsets at 0, 0; they are storage only, and
        /// ImageReset carries them across.
        /// </summary>
        private float _savedZoomValue;
        private int _origScrollX, _origScrollY;

        public DicomLabel SelectionLabel
        {
            get 
            {
                return _selectionLabel;
            }
            set 
            {
                _selectionLabel = value;
            }
        }

        public int SelectionLabelIndex
        {
            get 
            {
                return _selectionLabelIndex;
            }
            set 
            {
                _selectionLabelIndex = value;
            }
        }


        public RectangleF SelectionArea
        {
            get 
            {
                return _selectionArea;
            }
            set 
            {
                _selectionArea = value;
            }
        }

        public SeriesNode SeriesTag
        {
            get 
            {
                return _seriesTag;
            }
            set 
            {
                _seriesTag = value;
            }
        }

        public bool IsLoaded
        {
            get 
            {
                return _isLoaded;
            }
            set 
            {
                _isLoaded = value;
            }
        }

        public bool NeedsDisplay
        {
            get 
            {
                return _NeedsDisplay;
            }
            set 
            {
                _NeedsDisplay = value;
            }
        }

        public string InstancePath
        {
            get 
            {
                return _instancePath;
            }
            set 
            {
                _instancePath = value;
            }
        }

        public List<string> VOILutTable
        {
            get
            {
                return _VOILutTable;
            }
            set
            {
                _VOILutTable = value;
            }
        }

        public float LevelShiftRange
        {
            get 
            {
                return _levelShiftRange;
            }
            set 
            {
                _levelShiftRange = value;
            }
        }


        public DicomLabel WindowLevelLabel
        {
            get 
            {
                return _WindowLevelLabel;
            }
            set 
            {
                _WindowLevelLabel = value;
            }
        }


        public int WindowLevelInUse
        {
            get 
            {
                return _WindowLevelInUse;
            }
            set 
            {
                _WindowLevelInUse = value;
            }
        }


        public List<WindowLevel> WindowLevelTable
        {
            get 
            {
                return _WindowLevelTable;
            }
            set 
            {
                _WindowLevelTable = value;
            }
        }


        public DicomDataSetCollection GSPresentationStates
        {
            get 
            {
                return _GSPresentationStates;
            }
            set 
            {
                _GSPresentationStates = value;
            }
        }


        public bool NeedsReset
        {
            get 
            {
                return _needsReset;
            }
            set 
            {
                _needsReset = value;
            }
        }


        public bool VOIResetNeeded
        {
            get 
            {
                return _VOIResetNeeded;
            }
            set 
            {
                _VOIResetNeeded = value;
            }
        }


        public bool FlipHorizontalNeeded
        {
            get 
            {
                return _FlipHorizontalNeeded;
            }
            set 
            {
                _FlipHorizontalNeeded = value;
            }
        }


        public long FlipHorizontalNeededCount
        {
            get 
            {
                return _FlipHorizontalNeededCount;
            }
            set 
            {
                _FlipHorizontalNeededCount = value;
            }
        }


        public bool FlipVerticalNeeded
        {
            get 
            {
                return _FlipVerticalNeeded;
            }
            set 
            {
                _FlipVerticalNeeded = value;
            }
        }


        public long FlipVerticalNeededCount
        {
            get 
            {
                return _FlipVerticalNeededCount;
            }
            set 
            {
                _FlipVerticalNeededCount = value;
            }
        }


        public bool RotateLeftNeeded
        {
            get 
            {
                return _RotateLeftNeeded;
            }
            set 
            {
                _RotateLeftNeeded = value;
            }
        }


        public long RotateLeftNeededCount
        {
            get 
            {
                return _RotateLeftNeededCount;
            }
            set 
            {
                _RotateLeftNeededCount = value;
            }
        }


        public bool RotateRightNeeded
        {
            get 
            {
                return _RotateRightNeeded;
            }
            set 
            {
                _RotateRightNeeded = value;
            }
        }


        public long RotateRightNeededCount
        {
            get 
            {
                return _RotateRightNeededCount;
            }
            set 
            {
                _RotateRightNeededCount = value;
            }
        }



        public DicomDataSet PresentationStateApplied
        {
            get 
            {
                return _presentationStateApplied;
            }
            set 
            {
                _presentationStateApplied = value;
            }
        }

        public int CurrentPresentationState
        {
            get 
            {
                return _currentPresentationstate;
            }
            set 
            {
                _currentPresentationstate = value;
            }
        }

        public List<DicomLabel> MitraLabelTable
        {
            get 
            {
                return _mitraLabelTable;
            }
            set 
            {
                _mitraLabelTable = value;
            }
        }

        public bool IsMitraLabelDisplayed
        {
            get 
            {
                return _isMitraLabelDisplayed;
            }
            set 
            {
                _isMitraLabelDisplayed = value;
            }
        }

        
        public List<DicomLabel> LabelTable
        {
            get 
            {
                return _labelTable;
            }
            set 
            {
                _labelTable = value;
            }
        }

        public float SavedZoomValue
        {
            get
            {
                return _savedZoomValue;
            }
            set
            {
                _savedZoomValue = value;
            }
        }

        public int origScrollX
        {
            get
            {
                return _origScrollX;
            }
            set
            {
                _origScrollX = value;
            }
        }

        public int origScrollY
        {
            get
            {
                return _origScrollY;
            }
            set
            {
                _origScrollY = value;
            }
        }
        
        /// <summary>
        /// Calls the base parameterless constructor; every field here keeps its default, including
        /// an empty InstancePath.
        /// </summary>
        public RALNEZODicomImage()
        {
        }

        /// <summary>
        /// The byte, data set and stream constructors pass straight to the base class and leave
        /// InstancePath empty.
        /// </summary>
        public RALNEZODicomImage(byte[] b)
            : base(b)
        {
        }

        public RALNEZODicomImage(DicomDataSet ds)
            : base(ds)
        {
        }

        public RALNEZODicomImage(System.IO.Stream s)
            : base(s)
        {
        }

        /// <summary>
        /// The only constructor that records a source, so InstancePath equals the file name given.
        /// </summary>
        public RALNEZODicomImage(string FileName)
            : base(FileName)
        {
            InstancePath = FileName;
        }


        

        /// <summary>
        /// Returns a new image rebuilt from this image's data set, with the same Area and most of
        /// the stored state; this instance is not modified, so callers must use the returned object
        /// to see the reset.
        /// </summary>
        public RALNEZODicomImage ImageReset()
        {
            // Area is read from this image and then applied to the new one, so the reset image
            // covers the same region.
            RectangleF OriginalArea = this.Area;

            // Built through the DicomDataSet constructor rather than the file-name one, which is
            // why InstancePath is copied explicitly further down.
            RALNEZODicomImage resetedImage = new RALNEZODicomImage(base.DataSet);

            resetedImage.Area = OriginalArea;
            resetedImage.SelectionLabel = SelectionLabel;
            resetedImage.SelectionLabelIndex = SelectionLabelIndex;
            resetedImage.SeriesTag = SeriesTag;
            resetedImage.IsLoaded = IsLoaded;
            resetedImage.NeedsDisplay = NeedsDisplay;
            resetedImage.InstancePath = InstancePath;
            // List properties are assigned, not cloned, so both images share VOILutTable,
            // WindowLevelTable, MitraLabelTable and LabelTable; a change made through either image
            // is seen by the other.
            resetedImage.VOILutTable = VOILutTable;
            resetedImage.LevelShiftRange = LevelShiftRange;
            resetedImage.WindowLevelLabel = WindowLevelLabel;
            resetedImage.WindowLevelInUse = WindowLevelInUse;
            resetedImage.WindowLevelTable = WindowLevelTable;
            resetedImage.GSPresentationStates = GSPresentationStates;
            // NeedsReset, VOIResetNeeded, the flip and rotate flags and counters, and
            // PresentationStateApplied are left out of this copy, so they keep their defaults on
            // the new image.
            resetedImage.CurrentPresentationState = CurrentPresentationState;
            resetedImage.MitraLabelTable = MitraLabelTable;
            resetedImage.IsMitraLabelDisplayed = IsMitraLabelDisplayed;
            resetedImage.LabelTable = LabelTable;
            resetedImage.SavedZoomValue = SavedZoomValue;
            resetedImage.origScrollX = origScrollX;
            resetedImage.origScrollY = origScrollY;


            return resetedImage;

        }//ImageReset()



        /// <summary>
        /// Passes the inherited Name and false to Formatter.PersonNameForDisplay and returns the
        /// result; nothing is cached, so every read formats the name again.
        /// </summary>
        public string FormattedName
        {
            get
            {
                return ValdaRix.Utilities.Formatter.PersonNameForDisplay(this.Name, false);
            }

        }
    }
}
