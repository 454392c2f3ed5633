/*
 * Integration tests for ViewerDB against a seeded database: the study list, the series list with
 * instance counts, image file paths, the split between images and presentation states,
 * presentation state inserts, DICOM entities and C-STORE destinations. Each test instance calls
 * Database.Open() through its field initializer, so every test starts from the same opened state.
 * Most checks expect two seeded studies, for patients Adams^Anna and Brown^Bob. One of them is
 * Database.Study, which holds series 1.2.3.1.1.1 and 1.2.3.1.1.2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DicomObjects;
using ValdaRix.Config.Definitions;
using Xunit;

namespace ValdaRix.Viewer.Database.Tests
{
    public class ViewerDBTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this runs once per test.
        /// </summary>
        private ViewerDB _db = Database.Open();

        [Fact]
        public void OpenLoadsExclusionsAndNeedsTheDSN()
        {
            Assert.Equal(new[] { Database.ExcludedClass }, _db.ExcludedSOPClasses.ToArray());
            // A blank DSN makes the constructor throw a plain Exception with this exact message.
            Util.SetRegString(Database.Key, OptionNames.iRecallDatabaseConnection.DotNetConnectorDSN, "");
            try
            {
                Exception e = Assert.Throws<Exception>(() => new ViewerDB());
                Assert.Equal("Missing DotNetConnectorDSN", e.Message);
            }
            finally
            {
                // Runs Database.Open() again whether or not the assertions pass, just as each
                // test's setup does.
                Database.Open();
            }
        }

        [Fact]
        public void AllLocalStudiesByPatientName()
        {
            List<LocalExamInfo> studies = new List<LocalExamInfo>();
            _db.ReturnAllLocalStudies(studies);
            // The studies come back ordered by patient name, and the second one, Brown^Bob, is the
            // seeded Database.Study.
            Assert.Equal(new[] { "Adams^Anna", "Brown^Bob" }, studies.Select(s => s.PatientName));
            LocalExamInfo s1 = studies[1];
            Assert.Equal(new[] { "P001", "A1001", "CT", "CT Chest", "20140307", "091500", "1", "M", "19720901", "Smith^Carl", "General Hospital", Database.Study },
                new[] { s1.PatientID, s1.Accession, s1.Modalities, s1.Description, s1.Date, s1.Time, s1.StudyID, s1.Sex, s1.Birthdate, s1.ReferringMD, s1.Institution, s1.StudyInstanceUID });
        }

        [Fact]
        public void FilteredLocalStudiesRunTheCallersSql()
        {
            List<LocalExamInfo> studies = new List<LocalExamInfo>();
            // The SQL string is run exactly as given; the StudyID '2' filter matches only the "MR
            // Head" study.
            _db.ReturnFilteredLocalStudies(studies, "SELECT * FROM patient, study WHERE study.PatientUID = patient.PatientUID AND StudyID = '2'");
            Assert.Equal("MR Head", studies.Single().Description);
            studies.Clear();
            // A query against a missing table leaves the list empty, and the test expects no
            // exception.
            _db.ReturnFilteredLocalStudies(studies, "SELECT * FROM nosuchtable");
            Assert.Empty(studies);
        }

        [Fact]
        public void SeriesWithCountsAndDisplayDateTime()
        {
            List<SeriesType> series = new List<SeriesType>();
            _db.GetSeries(Database.Study, series);
            // Each entry is number, description, instance count, then display date and time;
            // series 1 has 2 instances and series 2 has 3.
            Assert.Equal(new[] { "1 Axial 2 2014-03-07 09:30:15", "2 Coronal 3 2014-03-07 09:45:00" },
                series.Select(s => String.Format("{0} {1} {2} {3} {4}", s.SeriesNumber, s.SeriesDescription, s.SeriesInstances, s.SeriesDisplayDate, s.SeriesDisplayTime)));
        }

        [Fact]
        public void SelectedSeriesOnly()
        {
            List<SeriesType> series = new List<SeriesType>();
            _db.GetSelectedSeries(Database.Study, series, new List<string> { "1.2.3.1.1.2" });
            Assert.Equal("Coronal", series.Single().SeriesDescription);
            // The same list is reused, yet the result holds exactly two entries, so each call
            // replaces the list's contents rather than adding to them.
            _db.GetSelectedSeries(Database.Study, series, new List<string> { "1.2.3.1.1.2", "1.2.3.1.1.1" });
            Assert.Equal(new[] { "1.2.3.1.1.1", "1.2.3.1.1.2" }, series.Select(s => s.SeriesInstanceUID).OrderBy(u => u));
        }

        [Fact]
        public void ImageFileNamesSkipExcludedClasses()
        {
            ImageFileCollection names = new ImageFileCollection();
            // An empty collection returns null, not an empty array.
            Assert.Null(names.ToStringArray());
            _db.ReturnAllImages(Database.Study, "base", names, "dcm");
            string[] files = names.ToStringArray();
            Assert.Equal(4, files.Length);
            // Paths take the form base\studyUID\seriesUID\instanceUID.ext.
            Assert.Contains(@"base\1.2.3.1.1\1.2.3.1.1.1\1.2.3.1.1.1.2.dcm", files);
            // This instance exists in series 1.2.3.1.1.2 but is expected to be left out of the
            // four returned paths.
            Assert.DoesNotContain(@"base\1.2.3.1.1\1.2.3.1.1.2\1.2.3.1.1.2.2.dcm", files);
        }

        [Fact]
        public void ImageListSplitsImagesAndPresentationStates()
        {
            DicomImageCollection images = new DicomImageCollection();
            DicomDataSetCollection states = new DicomDataSetCollection();
            _db.GetImageList(Database.Study, images, states, "base", "dcm");
            // Three instances count as images; 1.2.3.1.1.2.3 is the presentation state and goes to
            // the second collection.
            Assert.Equal(new[] { "1.2.3.1.1.1.1", "1.2.3.1.1.1.2", "1.2.3.1.1.2.1" }, images.Select(i => i.InstanceUID).OrderBy(u => u));
            RALNEZODicomImage image = (RALNEZODicomImage)images.First(i => i.InstanceUID == "1.2.3.1.1.1.2");
            Assert.Equal(@"base\1.2.3.1.1\1.2.3.1.1.1\1.2.3.1.1.1.2.dcm", image.InstancePath);
            // Tag (0020,0032), Image Position Patient, keeps its multi-valued backslash-separated
            // string.
            Assert.Equal("0\\0\\5", image.DataSet[0x0020, 0x0032].Value);
            DicomDataSet state = states.Single();
            Assert.Equal("1.2.3.1.1.2.3", state.InstanceUID);
            // A presentation state's file path is returned in Tag, because a plain DicomDataSet
            // has no InstancePath.
            Assert.Equal(@"base\1.2.3.1.1\1.2.3.1.1.2\1.2.3.1.1.2.3.dcm", state.Tag);
        }

        [Fact]
        public void PresentationStateIsStoredInSeriesAndImageTables()
        {
            // Adding the current tick count keeps the study UID unique, so repeated runs do not
            // collide with rows already stored.
            string study = "1.2.3.9." + DateTime.Now.Ticks;
            DicomDataSet state = new DicomDataSet();
            state.StudyUID = study;
            state.SeriesUID = study + ".1";
            state.InstanceUID = study + ".1.1";
            state.Add(0x0008, 0x0016, DicomUIDs.SOPClasses.GrayscaleSoftcopyPresentationState);
            state.Add(0x0008, 0x0021, "20240102");
            state.Add(0x0008, 0x0060, "PR");
            // A 70-character Series Description (0008,103E) is longer than the 64-character series
            // column.
            state.Add(0x0008, 0x103E, new string('x', 70));
            state.Add(0x0020, 0x0011, "7");
            Assert.True(_db.AddPresentationStateToDatabase(state, tabletype.SERIES));
            Assert.True(_db.AddPresentationStateToDatabase(state, tabletype.IMAGE));
            // Passing PATIENT still returns true, even though only the series and image rows are
            // read back below.
            Assert.True(_db.AddPresentationStateToDatabase(state, tabletype.PATIENT));

            List<SeriesType> series = new List<SeriesType>();
            _db.GetSeries(study, series);
            // The description is cut to the column's 64-character limit rather than rejected.
            Assert.Equal(new string('x', 64), series.Single().SeriesDescription);
            Assert.Equal("2024-01-02", series[0].SeriesDisplayDate);
            Assert.Equal(1, series[0].SeriesInstances);
            DicomImageCollection images = new DicomImageCollection();
            DicomDataSetCollection states = new DicomDataSetCollection();
            _db.GetImageList(study, images, states, "b", "dcm");
            // The stored instance counts only as a presentation state, so the images list stays
            // empty.
            Assert.Empty(images);
            Assert.Equal(state.InstanceUID, states.Single().InstanceUID);
            List<LocalExamInfo> studies = new List<LocalExamInfo>();
            _db.ReturnAllLocalStudies(studies);
            // The all-studies list still holds only the two seeded studies after the insert.
            Assert.Equal(2, studies.Count);
        }

        [Fact]
        public void DicomEntitiesActiveOnly()
        {
            dicom_entity entity = new dicom_entity();
            Assert.True(_db.GetDefaultDicomEntity(entity));
            Assert.Equal("1 VIEWER_SCP 11112 Viewer store True True True 20000 studycomplete",
                String.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8}", entity.DicomEntityID, entity.AETitle, entity.Port, entity.Description,
                    entity.StudyCompleteMsg, entity.AllowQueryRetrieve, entity.IsDefault, entity.InactiveInterval, entity.StudyCompleteQueue));
            List<dicom_entity> entities = new List<dicom_entity>();
            Assert.True(_db.GetCubeDicomEntity(entities));
            // Both entities 1 and 2 are returned, including entity 2, which is not the default.
            Assert.Equal(new[] { 1, 2 }, entities.Select(e => e.DicomEntityID).OrderBy(i => i));
            Assert.False(entities.Single(e => e.DicomEntityID == 2).IsDefault);
        }

        [Fact]
        public void CStoreDestinationsAreBound()
        {
            BindingSource destinations = new BindingSource();
            Assert.True(_db.GetCStoreDestinations(destinations));
            // The binding source exposes exactly one DataRowView, and its column names include the
            // spaced "AE Title".
            DataRowView row = (DataRowView)destinations.Cast<object>().Single();
            Assert.Equal("archive.example.org", row["Hostname"]);
            Assert.Equal("ARCHIVE", row["AE Title"]);
        }
    }
}
