/*
 * Holds the display state of one series in the viewer: position and sort index, image count and
 * current image, grid rows and columns with saved copies, zoom and scroll, current and previous
 * layout rectangles, visibility, stretch, rotation and flip state, selection and sort method. All
 * members are plain properties, and layout and navigation logic sit with the callers that read and
 * write them. The main constructor sets identity and position and creates an empty selection list.
 * The copy constructor copies only those identity fields and starts everything else afresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using DicomObjects.Enums;



namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for SeriesNode.
    /// </summary>
    public class SeriesNode
    {

        /// <summary>
        /// Free slot for caller data; it is null by default and never read here.
        /// </summary>
        private object _tag = null;
        private string _seriesModality = "";
        /// <summary>
        /// Zoom starts at 1.0 and scroll at (0, 0); neither constructor changes them, and the copy
        /// constructor does not take them from the source.
        /// </summary>
        private float _seriesZoom = 1.0f;
        private Point _seriesScroll = new Point(0, 0);
        /// <summary>
        /// Has no initializer, so it holds default(DateTime), which is DateTime.MinValue, until
        /// set.
        /// </summary>
        private DateTime _seriesDateTime;
        private string _seriesDescription = "";
        /// <summary>
        /// The current and previous rectangles both start empty; nothing here moves one into the
        /// other, so keeping OldSeriesRect up to date is left to callers.
        /// </summary>
        private RectangleF _seriesRect = new RectangleF(0, 0, 0, 0);
        private RectangleF _oldseriesRect = new RectangleF(0, 0, 0, 0);
        private bool _isVisible = false;
        /// <summary>
        /// SeriesIndex comes from the constructor's SortIndex and SeriesPos from pos; they are
        /// stored separately and need not match.
        /// </summary>
        private int _seriesIndex;
        private int _seriesPos;
        private int _imageCount;
        /// <summary>
        /// The only string field with no initializer, so it is null until set; both constructors
        /// assign it, though they can pass null.
        /// </summary>
        private string _seriesNumber;
        private string _seriesUID = "";
        /// <summary>
        /// The grid and the saved grid both start at one row and one column; the setters accept any
        /// value, including zero or negative.
        /// </summary>
        private int _imageRows = 1;
        private int _imageCols = 1;
        private int _savedRows = 1;
        private int _savedCols = 1;
        /// <summary>
        /// Current image and display offset both start at 0; nothing here keeps CurrentImage below
        /// ImageCount.
        /// </summary>
        private int _currentImage = 0;
        private int _displayOffset = 0;
        /// <summary>
        /// True for a new node and for a copy alike, because the copy constructor does not take it
        /// from the source.
        /// </summary>
        private bool _hasNeverBeenShown = true;

        /// <summary>
        /// These enum fields have no initializer, so each holds whichever member has the value 0.
        /// </summary>
        private StretchModes _stretchmode;
        private RotateState _SeriesRotationState;
        private FlipState _SeriesFlipState;

        private bool _allSelected = false;
        /// <summary>
        /// Null at declaration, but both constructors replace it with an empty list; a constructed
        /// node has a null list only if a caller assigns one.
        /// </summary>
        private SortedList<int, int> _selectionList = null;

        private ImageSorting _sortMethod = ImageSorting.POS;

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public string SeriesModality
        {
            get
            {
                return _seriesModality;
            }
            set
            {
                _seriesModality = value;
            }
        }
        public float SeriesZoom
        {
            get
            {
                return _seriesZoom;
            }
            set
            {
                _seriesZoom = value;
            }
        }
        public Point SeriesScroll
        {
            get
            {
                return _seriesScroll;
            }
            set
            {
                _seriesScroll = value;
            }
        }
        public DateTime SeriesDateTime
        {
            get
            {
                return _seriesDateTime;
            }
            set
            {
                _seriesDateTime = value;
            }
        }
        public string SeriesDescription
        {
            get
            {
                return _seriesDescription;
            }
            set
            {
                _seriesDescription = value;
            }
        }
        public RectangleF SeriesRect
        {
            get
            {
                return _seriesRect;
            }
            set
            {
                _seriesRect = value;
            }
        }
        public RectangleF OldSeriesRect
        {
            get
            {
                return _oldseriesRect;
            }
            set
            {
                _oldseriesRect = value;
            }
        }
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }
        public int SeriesIndex
        {
            get
            {
                return _seriesIndex;
            }
            set
            {
                _seriesIndex = value;
            }
        }
        public bool HasNeverBeenShown
        {
            get
            {
                return _hasNeverBeenShown;
            }
            set
            {
                _hasNeverBeenShown = value;
            }
        }
        public RotateState SeriesRotationState
        {
            get
            {
                return _SeriesRotationState;
            }
            set
            {
                _SeriesRotationState = value;
            }
        }
        public FlipState SeriesFlipState
        {
            get
            {
                return _SeriesFlipState;
            }
            set
            {
                _SeriesFlipState = value;
            }
        }
        public StretchModes StretchMode
        {
            get
            {
                return _stretchmode;
            }
            set
            {
                _stretchmode = value;
            }
        }

        public bool AllSelected
        {
            get
            {
                return _allSelected;
            }
            set
            {
                _allSelected = value;
            }
        }

        /// <summary>
        /// SortedList keeps its keys ordered and unique; Add with a key already present throws,
        /// while setting it through the indexer replaces the value.
        /// </summary>
        public SortedList<int, int> SelectionList
        {
            get
            {
                return _selectionList;
            }
            set
            {
                _selectionList = value;
            }
        }

        public int SavedRows
        {
            get
            {
                return _savedRows;
            }
            set
            {
                _savedRows = value ;
            }
        }

        public int SavedCols
        {
            get
            {
                return _savedCols;
            }
            set
            {
                _savedCols = value ;
                
            }
        }

        public int DisplayOffset
        {
            get
            {
                return _displayOffset;
            }
            set
            {
                _displayOffset = value;
            }
        }

        public int ImageRows
        {
            get
            {
                return _imageRows;
            }
            set
            {
                _imageRows = value;
            }
        }

        public int ImageCols
        {
            get 
            {
                return _imageCols;
            }
            set
            {
                _imageCols = value;
            }
        }

        public int CurrentImage
        {
            get
            {
                return _currentImage;
            }
            set
            {
                _currentImage = value;
            }
        }

        public string SeriesNumber
        {
            get
            {
                return _seriesNumber;
            }
            set
            {
                _seriesNumber = value;
            }
        }

        public int SeriesPos
        {
            get
            {
                return _seriesPos;
            }
            set
            {
                _seriesPos = value;
            }
        }

        public int ImageCount
        {
            get
            {
                return _imageCount;
            }
            set
            {
                _imageCount = value;
            }
        }

        public string SeriesUID
        {
            get
            {
                return _seriesUID;
            }
            set
            {
                _seriesUID = value;
            }
            
        }

        public ImageSorting SortMethod
        {
            get
            {
                return _sortMethod;
            }
            set
            {
                _sortMethod = value;
            }
        }

        /// <summary>
        /// CurrentImage is set to 0 here, the same as its field default.
        /// </summary>
        public SeriesNode(int pos, int count, string UID, string SeriesNo, int SortIndex)
        {
            SeriesPos = pos;
            ImageCount = count;
            SeriesUID = UID;
            SeriesNumber = SeriesNo;
            CurrentImage = 0;
            SeriesIndex = SortIndex;
            _selectionList = new SortedList<int, int>() ;


        }//SeriesNode()

        /// <summary>
        /// Copies position, count, UID, number, current image and sort index from s, which must not
        /// be null. All other state takes field defaults, and the selection list is a new empty one
        /// rather than the source's list.
        /// </summary>
        public SeriesNode(SeriesNode s)
        {
            SeriesPos = s.SeriesPos;
            ImageCount = s.ImageCount;
            SeriesUID = s.SeriesUID;
            SeriesNumber = s.SeriesNumber;
            CurrentImage = s.CurrentImage;
            SeriesIndex = s.SeriesIndex;
            _selectionList = new SortedList<int, int>();

        }
    }
}
