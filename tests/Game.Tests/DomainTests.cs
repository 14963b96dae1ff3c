/*
 * These tests check two city-side services against hand-built server data. The first loads a user,
 * a city, four city_map rows and a construction job into the DB manager and rebuilds the building
 * config table. It then expects CityManager to join the host's buildings with the config rows by
 * type_id and level, leaving out buildings of other cities. The second feeds JobManager raw
 * hashtables and records its created and removed events. Each test undoes what it changed in a
 * finally block.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class DomainTests
    {
        [Fact]
        public void CityBuildingsJoinTheCityMapWithTheBuildingTable()
        {
            // Time 1000 lies inside job 9101's window (900 to 1100), so that construction is still
            // running.
            NetServerTime.inst.SetServerTime(1000);
            PlayerData.inst.hostPlayer.SetUid(1001);
            // Building 4 belongs to uid 9999 and city 2999, so its level 9 stronghold must not
            // count toward the host's city, and building 2 is tied to job 9101.
            DB.DBManager.inst.LoadDatas(Utils.Json2Object(
                "{\"user\":{\"uid\":1001,\"city_id\":2001},\"city\":{\"city_id\":2001,\"uid\":1001}," +
                "\"city_map\":[{\"building_id\":1,\"uid\":1001,\"city_id\":2001,\"type_id\":1,\"level\":5}," +
                "{\"building_id\":2,\"uid\":1001,\"city_id\":2001,\"type_id\":2,\"level\":3,\"job_id\":9101}," +
                "{\"building_id\":3,\"uid\":1001,\"city_id\":2001,\"type_id\":2,\"level\":4}," +
                "{\"building_id\":4,\"uid\":9999,\"city_id\":2999,\"type_id\":1,\"level\":9}]," +
                "\"job\":[{\"job_id\":9101,\"class\":\"JOB_BUILDING_CONSTRUCTION\",\"start_time\":900,\"end_time\":1100}]}", true), 0);
            ConfigBuilding buildings = ConfigManager.inst.DB_Building;
            buildings.Clear();
            // Only the level 3 and level 4 farm rows carry benefit values, and those are the
            // levels of the host's two farms.
            buildings.BuildDB(Utils.Json2Object(
                "{\"1\":{\"id\":\"stronghold_1\",\"type\":\"stronghold\",\"type_id\":1,\"level\":1}," +
                "\"2\":{\"id\":\"farm_1\",\"type\":\"farm\",\"type_id\":2,\"level\":1}," +
                "\"3\":{\"id\":\"farm_3\",\"type\":\"farm\",\"type_id\":2,\"level\":3,\"benefit_value_1\":30,\"benefit_value_2\":300}," +
                "\"4\":{\"id\":\"farm_4\",\"type\":\"farm\",\"type_id\":2,\"level\":4,\"benefit_value_1\":40,\"benefit_value_2\":400}}", true));
            try
            {
                CityManager city = PlayerData.inst.CityData;

                // The stronghold level is 5, taken from the host's building 1 rather than the
                // other city's level 9 building.
                Assert.Equal(5, city.mStronghold.mLevel);
                // The farms are at levels 3 and 4, so the highest is 4.
                Assert.Equal(4, city.GetHighestBuildingLevelFor("farm"));
                Assert.Equal(2, city.GetBuildingCount("farm", true));
                // Income adds benefit_value_1 of each farm's level row: 30 + 40 = 70, including
                // the farm still under construction.
                Assert.Equal(70L, city.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.FOOD));
                // Capacity adds benefit_value_2 the same way: 300 + 400 = 700.
                Assert.Equal(700L, city.GetTotalCapacityForResourceOfType(CityManager.ResourceTypes.FOOD));
                // No building produces wood, so the total is 0 rather than an error.
                Assert.Equal(0L, city.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.WOOD));
                // Only building 2 has a running job, so one building is in flux.
                Assert.Equal(1, city.GetBuildingsInFlux());
                Assert.Equal(2L, city.FindShortestFluxBuilding().mID);
            }
            finally
            {
                // The job and the rebuilt building table would otherwise reach later tests, so the
                // job manager is cleared and the config reloaded.
                JobManager.Instance.Clear();
                TestGame.FreshConfig();
            }
        }

        [Fact]
        public void ServerJobsAreKeptByClassUntilTheServerDropsThem()
        {
            NetServerTime.inst.SetServerTime(1000);
            var created = new List<long>();
            var removed = new List<long>();
            // The handlers are kept in locals because unsubscribing in the finally block needs the
            // same delegate instances.
            System.Action<long> onCreated = id => created.Add(id);
            System.Action<long> onRemoved = id => removed.Add(id);
            JobManager.Instance.OnJobCreated += onCreated;
            JobManager.Instance.OnJobRemove += onRemoved;
            try
            {
                // Decode takes a list of job rows here and a single row further down.
                JobManager.Instance.Decode(new ArrayList
                {
                    new Hashtable { { "job_id", 9001L }, { "class", "JOB_FORGE" }, { "start_time", 900 }, { "end_time", 1100 } },
                    new Hashtable { { "job_id", 9002L }, { "class", "JOB_RESEARCH" }, { "start_time", 800 }, { "end_time", 950 } },
                });

                JobHandle forge = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_FORGE);
                Assert.Equal(9001L, forge.GetJobID());
                // The forge runs from 900 to 1100, so its duration is 1100 - 900 = 200.
                Assert.Equal(200L, forge.Duration());
                // 1100 - 1000 leaves 100 seconds, and the range also accepts 99.
                Assert.InRange(forge.LeftTime(), 99L, 100L);
                Assert.Equal(new[] { 9002L }, JobManager.Instance.GetJobDictByClass(JobEvent.JOB_RESEARCH).Keys);
                // The research is over but stays until the server drops it.
                Assert.True(JobManager.Instance.GetJob(9002).IsFinished());
                // The research ended at 950, before the time 1000, so it counts as finished and
                // isn't returned as unfinished.
                Assert.Null(JobManager.Instance.GetUnfinishedJob(9002));

                // A row with the removed flag drops that job only.
                JobManager.Instance.Decode(new Hashtable { { "job_id", 9002L }, { "removed", true } });

                Assert.Null(JobManager.Instance.GetJob(9002));
                Assert.NotNull(JobManager.Instance.GetJob(9001));
                // Creation events came in decode order, 9001 then 9002, and only the dropped job
                // raised a removal.
                Assert.Equal(new[] { 9001L, 9002L }, created);
                Assert.Equal(new[] { 9002L }, removed);
            }
            finally
            {
                JobManager.Instance.OnJobCreated -= onCreated;
                JobManager.Instance.OnJobRemove -= onRemoved;
                // The unsubscriptions keep the recording lambdas off the shared manager, and
                // removing 9001 leaves no job from this test behind.
                JobManager.Instance.RemoveJob(9001);
            }
        }
    }
}
