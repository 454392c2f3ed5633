using System;
using System.Globalization;

namespace ValdaRix.Dicom
{
    /// <summary>
    /// Conversions of DICOM date (DA) values.
    /// </summary>
    public class DICOMDate
    {
        /// <summary>
        /// A DICOM date yyyyMMdd as a DateTime, for example "20140307" gives 7 March 2014.
        /// Anything else throws.
        /// </summary>
        public static DateTime SystemDateFromDICOMDate(string dicomDate)
        {
            return DateTime.ParseExact(dicomDate, "yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
