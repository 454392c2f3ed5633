/*
 * Stores one series' descriptive fields as strings and turns the raw date and time into display
 * text. GetSeriesDisplayDate parses through DICOMDate, while GetSeriesDisplayTime slices the time
 * string by hand; both return an empty string when input is missing or fails to parse.
 * SeriesDisplayDate and SeriesDisplayTime are separate stored values that neither helper writes.
 */
using System;
using ValdaRix.Dicom;

namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for SeriesType.
    /// </summary>
    public class SeriesType
    {

        private string _seriesNumber = "";
        private string _seriesDescription = "";
        private string _seriesDate = "";
        private string _seriesTime = "";
        private string _seriesModality = "";
        private string _seriesInstanceUID = "";
        private int _seriesInstances;
        private string _seriesDisplayDate = "";
        private string _seriesDisplayTime = "";

        public string SeriesDisplayDate
        {
            get
            {
                return _seriesDisplayDate;
            }
            set
            {
                _seriesDisplayDate = value;
            }
        }

        public string SeriesDisplayTime
        {
            get
            {
                return _seriesDisplayTime;
            }
            set
            {
                _seriesDisplayTime = value;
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


        public string SeriesDate
        {
            get
            {
                return _seriesDate;
            }
            set
            {
                _seriesDate = value;
            }
        }

        public string SeriesTime
        {
            get
            {
                return _seriesTime;
            }
            set
            {
                _seriesTime = value;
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

        public string SeriesInstanceUID
        {
            get
            {
                return _seriesInstanceUID;
            }
            set
            {
                _seriesInstanceUID = value;
            }
        }

        public int SeriesInstances
        {
            get
            {
                return _seriesInstances;
            }
            set
            {
                _seriesInstances = value;
            }
        }

        public string GetSeriesDisplayDate()
        {
            string displayDate = "";

            // An empty date skips parsing; a null date does not equal "" and so reaches the
            // parser, and any exception there is caught below and gives "".
            if (this.SeriesDate != "")
            {
                try
                {
                    DateTime dt = DICOMDate.SystemDateFromDICOMDate(this.SeriesDate);
                    // Formats a four-digit year, a two-digit month and a two-digit day joined by
                    // dashes, each zero-padded.
                    displayDate = String.Format("{0:D4}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
                }
                catch (System.Exception)
                {
                    displayDate = "";
                }
            }

            return displayDate;
        }

        public string GetSeriesDisplayTime()
        {
            string hour = "";
            string min = "";
            string sec = "";

            string displayTime = "";


            // Needs at least HHMM; a null or shorter string returns "" without any parsing.
            if (this._seriesTime != null && this._seriesTime.Length >= 4)
            {
                hour = this._seriesTime.Substring(0, 2);

                min = this._seriesTime.Substring(2, 2);

                // Seconds are optional: with only four characters they default to 0, and anything
                // after the sixth character, such as a fraction, is ignored.
                if (this._seriesTime.Length >= 6)
                    sec = this._seriesTime.Substring(4, 2);
                else
                    sec = "0";

                try
                {
                    // The date parts come from DateTime.MinValue only to carry the time.
                    // Out-of-range values such as hour 25 or minute 61 make this constructor
                    // throw, and non-digits make Convert.ToInt32 throw; both are caught below.
                    DateTime dt = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, System.Convert.ToInt32(hour), System.Convert.ToInt32(min), System.Convert.ToInt32(sec));
                    // For "0930" this gives 09:30:00, and for "093015.5" it gives 09:30:15.
                    displayTime = String.Format("{0:D2}:{1:D2}:{2:D2}", dt.Hour, dt.Minute, dt.Second);
                }
                catch (System.Exception)
                {
                    displayTime = "";
                }

            }

            return displayTime;
        }
    }
}
