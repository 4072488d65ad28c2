using System.IO;
using UnityEngine;

namespace DailyChallenges
{
	/// <summary>
	/// Keeps the daily challenges' save as JSON in a file under persistentDataPath.
	/// </summary>
	public static class DataController
	{
		private static string SavePath
		{
			get { return Application.persistentDataPath + "/dailychallenges.json"; }
		}

		public static void Save(ChallengeSaveData saveData)
		{
			File.WriteAllText(SavePath, JsonUtility.ToJson(saveData));
		}

		public static string Load()
		{
			return File.ReadAllText(SavePath);
		}
	}
}
