/*
 * Opens the title for one frame and uses reflection to check that each listed master table in
 * DataManager has rows, with no settable reference-type property left null, and that the Config
 * values are positive. It also checks a few values derived from those tables, and that the record
 * loader skips a key with no matching member.
 */
using System;
using System.Collections;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class MasterDataTests : Play
    {
        /// <summary>
        /// Each type here is used as the type argument of DataManager.GetDataList, so adding a
        /// table to this array is enough to bring it under the checks below.
        /// </summary>
        static readonly Type[] Tables =
        {
            typeof(MasterCharacter), typeof(MasterItem), typeof(MasterStage), typeof(MasterTask), typeof(MasterStory),
            typeof(MasterCharacterExp), typeof(MasterMapobject), typeof(MasterServerConfig), typeof(MasterCollection),
            typeof(MasterArea), typeof(MasterAdjustTrack), typeof(TutorialTextMaster), typeof(MasterBottleMessageSample),
        };

        [Fact]
        public void TheTitleLoadsEveryMasterTableWithEveryKeyAndTheConfigValues()
        {
            Run("scene Title", "frames 1");
            DataManager dm = DataManager.Instance;
            foreach (Type table in Tables)
            {
                // GetDataList is generic, so reflection builds GetDataList<table> for each type
                // and invokes it on the instance with no arguments. The result is cast to the
                // non-generic IList so that rows of any table can be walked alike.
                IList rows = (IList)typeof(DataManager).GetMethod("GetDataList").MakeGenericMethod(table).Invoke(dm, null);
                Assert.NotEmpty(rows);
                // A key missing from a row leaves its text or list null, which the windows dereference.
                foreach (object row in rows)
                {
                    foreach (PropertyInfo p in table.GetProperties())
                    {
                        // Value types cannot be null and get-only properties are skipped, so only
                        // settable reference properties are checked. The message names the table
                        // and property that failed.
                        if (p.CanWrite && !p.PropertyType.IsValueType) Assert.True(p.GetValue(row) != null, table.Name + "." + p.Name);
                    }
                }
            }
            foreach (PropertyInfo p in typeof(Config).GetProperties())
            {
                // The cast to int means every Config property except UERT_MAX_NAME must be an int
                // here. That one is left out of the positive check.
                if (p.Name != "UERT_MAX_NAME") Assert.True((int)p.GetValue(dm.Config) > 0, p.Name);
            }
            Assert.Equal(1800, dm.IntervalRecoverHeart);
            Assert.Equal(5, dm.MaxNumberHeart);
            Assert.Equal(3200, MasterCharacterExp.GetMasterExpByLv(10));
            Assert.False(dm.IsAllPuzzleTutorialDown);
            // A row key that the table has no member for is passed over, even one that holds a list.
            IList items = (IList)MasterDataHelper.LoadMasterRecords("[{\"id\":7,\"unknown\":[1,2]}]", "MasterItem");
            Assert.Equal(7, ((MasterItem)items[0]).id);
        }
    }
}
