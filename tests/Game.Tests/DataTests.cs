using System.IO;
using DataStoredOnDevice;
using GooglePlayGames.BasicApi.SavedGame;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        [Fact]
        public void DataSerializeUtility_WritesAValueAndReadsItBack_AndGivesTheDefaultForAnUnsavedOne()
        {
            string dir = TestData.NewDataDir();
            DataSerializeUtility.SetDataInt("Answer", 42);
            DataSerializeUtility.SetDataString("Name", "mirror");

            Assert.True(File.Exists(Path.Combine(dir, "Answer.dat")));
            Assert.Equal(42, DataSerializeUtility.GetDataInt("Answer", 0));
            Assert.Equal("mirror", DataSerializeUtility.GetDataString("Name", ""));
            Assert.Equal(7, DataSerializeUtility.GetDataInt("NeverSaved", 7));
            Assert.True(DataSerializeUtility.GetDataBool("NeverSavedBool", true));
        }

        [Fact]
        public void GameData_GivesTheNewPlayerDefaults_AndKeepsAValueInItsFile()
        {
            string dir = TestData.NewDataDir();
            Assert.Equal(1, GameData.UnlockedWorlds);
            Assert.Equal(1, GameData.ProgressWorld1);
            Assert.Equal(1, GameData.ProgressWorld24);
            Assert.True(GameData.SoundOn);
            Assert.True(GameData.MusicOn);
            Assert.Equal(GameData.InitialHints, GameData.Hints);
            Assert.Equal("", GameData.CrossPromo_CachedData);

            GameData.Hints = 17;
            GameData.ProgressWorld3 = 12;
            Assert.True(File.Exists(Path.Combine(dir, "Hints.dat")));
            Assert.Equal(17, GameData.Hints);
            Assert.Equal(12, GameData.ProgressWorld3);
        }

        [Fact]
        public void CloudSaveBytes_ParseBackToTheSameProgress_ThroughPlayStoresLoad()
        {
            TestData.NewDataDir();
            GameData.UnlockedWorlds = 3;
            GameData.ProgressWorld1 = 51;
            GameData.ProgressWorld2 = 51;
            GameData.ProgressWorld3 = 17;
            GameData.NotesPlayed = 420;
            byte[] cloud = GameData.ToBytes;

            TestData.NewReturningDevice();
            TestData.Continue("wait 5");
            Assert.Equal(1, GameData.ProgressWorld3);
            UnityEngine.Object.FindObjectOfType<PlayStore>().OnSavedGameLoaded(SavedGameRequestStatus.Success, cloud);

            Assert.Equal(cloud, GameData.ToBytes);
            Assert.Equal(17, GameData.ProgressWorld3);
        }
    }
}
