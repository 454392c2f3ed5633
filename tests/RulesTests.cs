/*
 * Tests rules that need no database and some that do: series date and time display formatting,
 * parsing of MySQL column type strings into a name and size, and the column name lists that
 * VDBConfigMgr builds for the image and series tables. The last test opens the database first,
 * then reads the same lists again in a second AppDomain after changing the series table name in
 * the registry.
 */
using System;
using System.Collections.Generic;
using ValdaRix.Config.Definitions;
using Xunit;

namespace ValdaRix.Viewer.Database.Tests
{
    public class RulesTests
    {
        [Fact]
        public void SeriesDisplayDateAndTimeRules()
        {
            // A valid "20140307" gives "2014-03-07", and the four-digit time "0930" gets ":00"
            // seconds appended.
            SeriesType series = new SeriesType();
            series.SeriesDate = "20140307";
            series.SeriesTime = "0930";
            Assert.Equal("2014-03-07", series.GetSeriesDisplayDate());
            Assert.Equal("09:30:00", series.GetSeriesDisplayTime());
            // Month 13, day 32 and hour 25 are out of range, so both getters return an empty
            // string rather than throwing.
            series.SeriesDate = "20141332";
            series.SeriesTime = "253000";
            Assert.Equal("", series.GetSeriesDisplayDate());
            Assert.Equal("", series.GetSeriesDisplayTime());
        }

        [Fact]
        public void ColumnTypesGiveSizes()
        {
            ColumnValidationInfo info = new ColumnValidationInfo();
            // The length in parentheses becomes M, and any trailing "unsigned" is dropped, as the
            // int(11) check shows.
            MySqlDataType type = info.GetSQLType("varchar(64)");
            Assert.Equal("varchar", type.Name);
            Assert.Equal(64, info.GetFullSize(type.Name, type.M));
            Assert.Equal(11, info.GetSQLType("int(11) unsigned").M);
            // Float size follows precision, not a declared length: precision 24 gives 4 bytes and
            // 30 gives 8, and the uppercase "FLOAT" shows the name lookup ignores case.
            Assert.Equal(4, info.GetFullSize("float", 24));
            Assert.Equal(8, info.GetFullSize("FLOAT", 30));
            type = info.GetSQLType("datetime");
            Assert.Equal(8, info.GetFullSize(type.Name, type.M));
            type = info.GetSQLType("char(10)");
            Assert.Equal(10, info.GetFullSize(type.Name, type.M));
            // A type name with no entry in the size table makes GetFullSize throw
            // KeyNotFoundException instead of returning zero.
            Assert.Throws<KeyNotFoundException>(() => info.GetFullSize(info.GetSQLType("longtext").Name, 0));
        }

        [Fact]
        public void ColumnListsHoldDictionaryKeywordsSorted()
        {
            Database.Open();
            VDBConfigMgr config = VDBConfigMgr.GetVDBConfigMgr();
            // The order is case-insensitive: "SeriesInstanceUID" comes before "SOPClassUID"
            // because "se" sorts before "so", although an ordinal compare would put uppercase 'O'
            // first.
            Assert.Equal(new[] { "ImageOrientationPatient", "ImagePositionPatient", "InstanceNumber", "SeriesInstanceUID", "SOPClassUID", "SOPInstanceUID", "StudyInstanceUID" }, config.imageNames);
            Assert.Equal(new[] { "Modality", "ReferencedStudyComponent", "SeriesDate", "SeriesDescription", "SeriesInstanceUID", "SeriesNumber", "SeriesTime" }, config.seriesNames);
            Assert.Equal(new[] { "SOPInstanceUID" }, config.imageTableKeys);
            Assert.Equal(64, config.GetColumnMaxLength("series", "SeriesDescription"));
            Util.SetRegString(Database.Key, OptionNames.DICOMServer.SeriesTableName, "Series");
            // A fresh AppDomain has its own statics, so GetVDBConfigMgr there builds a new
            // instance that reads the changed table name.
            AppDomain next = AppDomain.CreateDomain("next", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                next.DoCallBack(ReadSeriesNames);
                Assert.Equal(String.Join(",", config.seriesNames), next.GetData("seriesNames"));
            }
            finally
            {
                AppDomain.Unload(next);
                // Restores the lowercase name even when an assertion fails, so later tests see the
                // usual setting.
                Util.SetRegString(Database.Key, OptionNames.DICOMServer.SeriesTableName, "series");
            }
        }

        /// <summary>
        /// Runs inside the second domain and hands the list back as one comma-joined string in a
        /// named domain data slot.
        /// </summary>
        private static void ReadSeriesNames()
        {
            AppDomain.CurrentDomain.SetData("seriesNames", String.Join(",", VDBConfigMgr.GetVDBConfigMgr().seriesNames));
        }
    }
}
