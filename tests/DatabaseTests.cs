/*
 * Checks the schema step that runs when SQLManager and BBDD wake. A version 1 database file gains
 * the Order column of VideoRubricPair and keeps its rows, and a fresh install is stamped version
 * 2.
 */
using Microsoft.Data.Sqlite;
using System.IO;
using UnityEngine;
using Xunit;

public class DatabaseTests
{
    /// <summary>
    /// Builds the BBDD object with both components inside StandInPlayer.Build, then returns the
    /// SQLManager for queries.
    /// </summary>
    static SQLManager Wake()
    {
        SQLManager sql = null;
        StandInPlayer.Build(() =>
        {
            var go = new GameObject("BBDD");
            sql = go.AddComponent<SQLManager>();
            go.AddComponent<BBDD>();
        });
        return sql;
    }

    [Fact]
    public void AVersionOneDatabaseGainsTheOrderColumnAndKeepsItsRows()
    {
        using (var device = new Device(withServer: false))
        {
            // Pooling=False lets the file be released when this connection closes, before the app
            // opens it.
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(device.Data, "Database.db") + ";Pooling=False"))
            {
                db.Open();
                var cmd = db.CreateCommand();
                cmd.CommandText = "CREATE TABLE \"VideoRubricPair\" (\"VideoId\" INTEGER, \"RubricId\" INTEGER); INSERT INTO \"VideoRubricPair\" VALUES (7, 3);";
                cmd.ExecuteNonQuery();
            }
            // Marking the file as version 1 makes waking run the upgrade.
            PlayerPrefs.SetInt("database.version", 1);

            var sql = Wake();

            var pairs = sql.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\"");
            Assert.Single(pairs);
            Assert.Equal(7, pairs[0].VideoId);
            // A row kept through the upgrade reads back with Order 0.
            Assert.Equal(0, pairs[0].Order);
            Assert.Equal(2, PlayerData.DatabaseVersion);
        }
    }

    [Fact]
    public void ANewInstallIsStampedVersionTwoFromTheSchema()
    {
        using (var device = new Device(withServer: false))
        {
            var sql = Wake();

            Assert.Equal(2, PlayerData.DatabaseVersion);
            // The third constructor argument reads back as Order, 5.
            sql.InsertOrUpdate(new VideoRubricPair(1, 2, 5));
            Assert.Equal(5, sql.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\"")[0].Order);
        }
    }
}
