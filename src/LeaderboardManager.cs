/*
 * Tracks the player's best score, nick and country on the device and exchanges scores with a
 * remote leaderboard over HTTP. On first run, Start creates a random nick and a country guessed
 * from the system language, then loads the identity from PlayerPrefs. SendScore updates the local
 * best and stores the values to send in shared temporary fields, which ChangeNick and
 * ChangeCountry reuse. A coroutine then posts those values as JSON and reads back the ranking
 * position, while GetBestScores fetches the public list into Scores. Both results arrive some
 * frames later through the properties.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;

public class LeaderboardManager : MonoBehaviour 
{
	#region Variables

	/// <summary>
	/// Singleton.
	/// </summary>
	public static LeaderboardManager Instance;

	/// <summary>
	/// URL to leaderboard service.
	/// </summary>
	private string leaderboardURL = "http://leaderboard.example/";

	/// <summary>
	/// Best score.
	/// </summary>
	private int best = 0;

	/// <summary>
	/// Temporary score.
	/// </summary>
	private int scoreTmp;

	/// <summary>
	/// Temporary request hash.
	/// </summary>
	private string requestHashTmp;

	/// <summary>
	/// Temporary micropayments count.
	/// </summary>
	private int micropaymentsTmp;

	#endregion

	#region Classes

	/// <summary>
	/// Parasable collection of score items.
	/// </summary>
	[Serializable]
	public class ScoreItemsCollection
	{
		/// <summary>
		/// The score items.
		/// </summary>
		public ScoreItem[] scoreItems;
	}

	/// <summary>
	/// Player position in ranking.
	/// </summary>
	[Serializable]
	public class PlayerPosition
	{
		/// <summary>
		/// Position in ranking.
		/// </summary>
		public int position;
	}

	#endregion

	#region Structs

	/// <summary>
	/// Parasable score item.
	/// </summary>
	[Serializable]
	public class ScoreItem
	{
		/// <summary>
		/// The nick.
		/// </summary>
		public string nick;
		/// <summary>
		/// The device hash.
		/// </summary>
		public string deviceHash;
		/// <summary>
		/// The score.
		/// </summary>
		public int score;
		/// <summary>
		/// The micropayments count.
		/// </summary>
		public int micropayments;
		/// <summary>
		/// The country.
		/// </summary>
		public string country = "Unknown";
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the scores.
	/// </summary>
	/// <value>The scores.</value>
	public ScoreItem[] Scores{ get; private set; }

	/// <summary>
	/// Gets the nick.
	/// </summary>
	/// <value>The nick.</value>
	public string Nick{ get; private set; }

	/// <summary>
	/// Gets the country.
	/// </summary>
	/// <value>The country.</value>
	public string Country{ get; private set; }

	/// <summary>
	/// The device unique hash.
	/// </summary>
	/// <value>The device hash.</value>
	public string DeviceHash{ get; private set; }

	/// <summary>
	/// Gets the previous best score.
	/// </summary>
	/// <value>The previous best.</value>
	public int PreviousBest{ get; private set; }

	/// <summary>
	/// Gets the position in ranking.
	/// </summary>
	/// <value>The position in ranking.</value>
	public int PositionInRanking{ get; private set; }

	#endregion

	#region Methods

	/// <summary>
	/// Unity Start method.
	/// </summary>
	void Start()
	{
		if (Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;

		DontDestroyOnLoad(this.gameObject);

		if (!PlayerPrefs.HasKey("nick"))
		{
			// Integer Random.Range excludes the upper bound, so nicks run from Monkey0 to
			// Monkey65534. Nothing checks that they are unique.
			var nick = "Monkey" + UnityEngine.Random.Range(0, 65535);
			PlayerPrefs.SetString("nick", nick);
			PlayerPrefs.Save();
		}

		if (!PlayerPrefs.HasKey("country"))
		{
			// The guess comes from the device language, not its location, and is stored once. Only
			// ChangeCountry alters it afterwards.
			PlayerPrefs.SetString("country", DetectUserCountry());
			PlayerPrefs.Save();
		}

		// PreviousBest starts equal to best, so it holds a value before any score is sent.
		PreviousBest = best = (PlayerPrefs.HasKey("best") ? PlayerPrefs.GetInt("best") : 0);
		// The device identifier goes out as deviceHash with every score post.
		DeviceHash = SystemInfo.deviceUniqueIdentifier;
		Nick = PlayerPrefs.GetString("nick");
		Country = PlayerPrefs.GetString("country");
	}

	/// <summary>
	/// Sends the score to server.
	/// </summary>
	/// <param name="score">Score.</param>
	/// <param name="micropayments">Micropayments count.</param>
	public void SendScore(int score, int micropayments = 0)
	{
		Debug.Log("Saving score");
		Debug.Log("Best " + best);
		Debug.Log("Score " + score);

		// Reset so a fresh result can be told apart from the last one. It stays 0 until the server
		// answers with a position that parses.
		PositionInRanking = 0;
		// Captured before best is updated, so after a new record PreviousBest still holds the old
		// value. For example, best 120 and score 150 leave PreviousBest at 120 and best at 150.
		PreviousBest = best;

		if (score > best)
		{
			best = score;
			// A lower or equal score leaves the stored best untouched but is still posted.
			PlayerPrefs.SetInt("best", best);
		}

		// SendScoreCoroutine builds its request body from these fields before its first yield, so
		// the values are captured as soon as it starts.
		scoreTmp = score;
		micropaymentsTmp = micropayments;
		requestHashTmp = String.Empty;

		StartCoroutine(SendScoreCoroutine());
	}

	/// <summary>
	/// Gets the best scores.
	/// </summary>
	public void GetBestScores()
	{
		// Cleared first, so a null Scores means the request is still pending or has failed.
		Scores = null;

		StartCoroutine(GetBestScoresCoroutine());
	}

	/// <summary>
	/// Changes the nick.
	/// </summary>
	/// <param name="nick">Nick.</param>
	public void ChangeNick(string nick)
	{
		Nick = nick;

		PlayerPrefs.SetString("nick", Nick);

		// Resends the score and payment count from the last SendScore call, or 0 if there was
		// none, under the new nick.
		StartCoroutine(SendScoreCoroutine());
	}

	/// <summary>
	/// Changes the country.
	/// </summary>
	/// <param name="country">Country.</param>
	public void ChangeCountry(string country)
	{
		Country = country;

		PlayerPrefs.SetString("country", Country);

		StartCoroutine(SendScoreCoroutine());
	}

	/// <summary>
	/// Sends the score coroutine.
	/// </summary>
	/// <returns>The score coroutine.</returns>
	private IEnumerator SendScoreCoroutine()
	{
		// Nick and Country are escaped because they can hold any text. The other values are
		// inserted as they are.
		string data = string.Format("{{\"nick\":\"{0}\",\"score\":{1},\"deviceHash\":\"{2}\",\"micropayments\":{3},\"requestHash\":\"{4}\", \"country\":\"{5}\"}}", EscapeJson(Nick), scoreTmp, DeviceHash, micropaymentsTmp, requestHashTmp, EscapeJson(Country));
		byte[] postData = Encoding.UTF8.GetBytes(data);

		// Passing a body makes WWW send a POST to the highscores endpoint.
		WWW www = new WWW(leaderboardURL + "highscores", postData);

		yield return www;

		// On a network error nothing changes, so PositionInRanking stays 0.
		if (www.error == null)
		{
			try
			{
				// The response must be JSON with an integer position field. If parsing throws,
				// only a warning is logged.
				var position = JsonUtility.FromJson<PlayerPosition>(www.text);

				PositionInRanking = position.position;
			}
			catch (Exception)
			{
				Debug.LogWarning("Couldn't get position in ranking...");
			}
		}
	}

	/// <summary>
	/// Gets the best scores coroutine.
	/// </summary>
	/// <returns>The best scores coroutine.</returns>
	private IEnumerator GetBestScoresCoroutine()
	{
		// Without a body, WWW sends a GET to the same endpoint used for posting.
		WWW www = new WWW(leaderboardURL + "highscores");

		yield return www;

		if (www.error == null)
		{
			try
			{
				// Expects an object holding a scoreItems array, since JsonUtility cannot parse a
				// bare top-level array.
				var collection = JsonUtility.FromJson<ScoreItemsCollection>(www.text);

				Scores = collection.scoreItems;
			}
			catch (Exception)
			{
				Debug.LogWarning("Couldn't read scores...");
			}
		}
	}

	/// <summary>
	/// Escapes text for a JSON string: quotes, backslashes and control characters.
	/// </summary>
	/// <returns>The escaped text.</returns>
	/// <param name="text">Text.</param>
	private static string EscapeJson(string text)
	{
		// text must not be null, because foreach over null throws.
		var builder = new StringBuilder();

		foreach (char c in text)
		{
			if (c == '"' || c == '\\')
			{
				// Example: a"b becomes a\"b, and a single backslash becomes two.
				builder.Append('\\').Append(c);
			}
			else if (c < ' ')
			{
				builder.AppendFormat("\\u{0:x4}", (int)c);
			}
			else
			{
				builder.Append(c);
			}
		}

		return builder.ToString();
	}

	/// <summary>
	/// Detects the user country.
	/// </summary>
	/// <returns>The user country.</returns>
	private string DetectUserCountry()
	{
		// Several languages map to the same name, and any language not listed falls through to
		// Unknown.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Afrikaans:
				return "Central-African-Republic";
			case SystemLanguage.Arabic:
				return "Saudi-Arabia";
			case SystemLanguage.Basque:
				return "Basque";
			case SystemLanguage.Belarusian:
				return "Belarus";
			case SystemLanguage.Bulgarian:
				return "Bulgaria";
			case SystemLanguage.Catalan:
				return "Andorra";
			case SystemLanguage.Chinese:
				return "China";
			case SystemLanguage.Czech:
				return "Czech-Republic";
			case SystemLanguage.Danish:
				return "Denmark";
			case SystemLanguage.Dutch:
				return "Netherlands";
			case SystemLanguage.English:
				return "England";
			case SystemLanguage.Estonian:
				return "Estonia";
			case SystemLanguage.Faroese:
				return "Faroes";
			case SystemLanguage.Finnish:
				return "Finland";
			case SystemLanguage.French:
				return "France";
			case SystemLanguage.German:
				return "Germany";
			case SystemLanguage.Greek:
				return "Greece";
			case SystemLanguage.Hebrew:
				return "Israel";
			case SystemLanguage.Hungarian:
				return "Hungary";
			case SystemLanguage.Icelandic:
				return "Iceland";
			case SystemLanguage.Indonesian:
				return "Indonesia";
			case SystemLanguage.Italian:
				return "Italy";
			case SystemLanguage.Japanese:
				return "Japan";
			case SystemLanguage.Korean:
				return "South-Korea";
			case SystemLanguage.Latvian:
				return "Latvia";
			case SystemLanguage.Lithuanian:
				return "Lithuania";
			case SystemLanguage.Norwegian:
				return "Norway";
			case SystemLanguage.Polish:
				return "Poland";
			case SystemLanguage.Portuguese:
				return "Portugal";
			case SystemLanguage.Romanian:
				return "Romania";
			case SystemLanguage.Russian:
				return "Russia";
			case SystemLanguage.SerboCroatian:
				return "Serbia";
			case SystemLanguage.Slovak:
				return "Slovakia";
			case SystemLanguage.Slovenian:
				return "Slovenia";
			case SystemLanguage.Spanish:
				return "Spain";
			case SystemLanguage.Swedish:
				return "Sweden";
			case SystemLanguage.Thai:
				return "Thailand";
			case SystemLanguage.Turkish:
				return "Turkey";
			case SystemLanguage.Ukrainian:
				return "Ukraine";
			case SystemLanguage.Vietnamese:
				return "Vietnam";
			case SystemLanguage.ChineseSimplified:
				return "China";
			case SystemLanguage.ChineseTraditional:
				return "China";
		}

		return "Unknown";
	}

	#endregion
}
