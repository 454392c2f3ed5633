/*
 * Prints every local study with its series and image file names. When arguments are given, the
 * first is written as the DSN connection option under the current user's Viewer key before the
 * database object is built. Each study from ReturnAllLocalStudies then drives two lookups by its
 * StudyInstanceUID: one fills a series list and one fills an image name collection.
 */
using System;
using System.Collections.Generic;
using ValdaRix.Config.Definitions;
using ValdaRix.Viewer.Database;

namespace ValdaRix.Viewer.Database.Example
{
    /// <summary>
    /// Prints each local study with its series and image file names. An argument, when given, is
    /// saved first as the DotNetConnectorDSN option.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Arguments after the first are ignored. With no arguments nothing is written, so any
            // stored DSN is left as it was.
            if (args.Length > 0)
            {
                Util.SetRegString(@"HKEY_CURRENT_USER\Software\ValdaRix\Viewer", OptionNames.iRecallDatabaseConnection.DotNetConnectorDSN, args[0]);
            }
            ViewerDB db = new ViewerDB();
            List<LocalExamInfo> studies = new List<LocalExamInfo>();
            // The caller creates the list and the database fills it. The series and image calls
            // below work the same way.
            db.ReturnAllLocalStudies(studies);
            foreach (LocalExamInfo study in studies)
            {
                Console.WriteLine(String.Format("{0}  {1}  {2}  {3}", study.PatientName, study.Date, study.Description, study.StudyInstanceUID));
                List<SeriesType> seriesList = new List<SeriesType>();
                // A new list is made for each study, so series from one study never carry over
                // into the next.
                db.GetSeries(study.StudyInstanceUID, seriesList);
                foreach (SeriesType series in seriesList)
                {
                    Console.WriteLine(String.Format("  series {0} {1}  {2} {3}  {4} instances", series.SeriesNumber, series.SeriesDescription, series.SeriesDisplayDate, series.SeriesDisplayTime, series.SeriesInstances));
                }
                ImageFileCollection names = new ImageFileCollection();
                db.ReturnAllImages(study.StudyInstanceUID, "images", names, "dcm");
                foreach (ImageFileName name in names)
                {
                    Console.WriteLine(String.Format("  {0}", name));
                }
            }
        }
    }
}
