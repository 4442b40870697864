// Main menu jobs (scene 0, MenuScript and its neighbours), run through the example's menu scene.
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        MenuScript Menu { get { return Find("Menu").GetComponent<MenuScript>(); } }

        protected object Column(string column)
        {
            using (var db = new SqliteConnection("URI=file:" + DatabasePath))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = "SELECT " + column + " FROM basic_info WHERE id = 1";
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void FirstStartCopiesTheDatabaseShowsTheNewPlayerAndOpensTheSettings()
        {
            Assert.True(File.Exists(DatabasePath));
            Run("show");
            string screen = Console.ToString();
            Assert.Contains("canvases: configMenu", screen);
            Assert.Contains("firstStartText: Welcome!", screen);
            Assert.Equal("0", Menu.availableStarsText.text);
            Assert.Equal("15", Menu.availableMatchsText.text);
            Assert.Equal("0", Menu.playedMatchsText.text);
            Assert.Equal("Newbie", Menu.playerLevelText.text);
            Assert.Equal("1/36", Menu.currTrnLvlCountTextOnStageSlctn.text);
            Assert.False(Menu.mainMenu.enabled);
        }

        [Fact]
        public void AnOldDatabaseGetsTheLaterColumnsAndIsRead()
        {
            File.Delete(DatabasePath);
            using (var db = new SqliteConnection("URI=file:" + DatabasePath))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = "CREATE TABLE basic_info (id INTEGER, curr_stars INTEGER, total_stars INTEGER, hits INTEGER, curr_matchs INTEGER, " +
                    "total_matchs INTEGER, wins INTEGER, char1_buyed INTEGER, char2_buyed INTEGER, char3_buyed INTEGER, char4_buyed INTEGER, " +
                    "scene1_buyed INTEGER, scene2_buyed INTEGER, scene3_buyed INTEGER, use_joystick INTEGER, use_english INTEGER);" +
                    "INSERT INTO basic_info VALUES (1, 900, 2500, 40, 7, 30, 12, 1, 0, 0, 0, 1, 0, 0, 1, 1)";
                cmd.ExecuteNonQuery();
            }

            Run("load 0");

            Assert.Equal("900", Menu.availableStarsText.text);
            Assert.Equal("7", Menu.availableMatchsText.text);
            Assert.Equal("12", Menu.winsText.text);
            Assert.Equal("Pro", Menu.playerLevelText.text);
            Assert.True(Menu.mainMenu.enabled);
            Assert.Equal(1L, Column("show_random_ads"));
            Assert.Equal("01-01-2000 05:00:00", Column("last_video"));
            Assert.Equal(0L, Column("char8_buyed"));
        }
    }
}
