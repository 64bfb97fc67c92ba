using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// The ranking after a cleared run: a row a player, or the error of the request. The player's own rank is
/// recorded as the Ranking statistic.
/// </summary>
public class UIRankingCredit : UIBase
{
	public Text rankingText;

	protected override bool OnOpen()
	{
		base.OnOpen();

		Dictionary<string, string> data = NetworkManager.instance.receiveData;
		if (data.ContainsKey("error"))
		{
			rankingText.text = NetworkManager.instance.errorMessage;
			return true;
		}

		// several rows come as a JSON array under "data", a single row as its own keys
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		if (data.ContainsKey("data"))
		{
			if (!string.IsNullOrEmpty(data["data"]))
			{
				JsonData array = JsonMapper.ToObject(data["data"]);
				for (int i = 0; i < array.Count; i++)
				{
					Dictionary<string, string> row = new Dictionary<string, string>();
					foreach (string key in array[i].Keys)
						row[key] = array[i][key].ToString();
					rows.Add(row);
				}
			}
		}
		else if (data.ContainsKey("rank"))
		{
			rows.Add(data);
		}

		string nickName = StageManager.instance.nickNameInput.nickNameText.text;
		string text = string.Empty;
		for (int i = 0; i < rows.Count; i++)
		{
			text += rows[i]["rank"] + ". " + rows[i]["nickname"] + " " + rows[i]["score"] + "\n";
			int rank;
			if (rows[i]["nickname"] == nickName && int.TryParse(rows[i]["rank"], out rank))
				StatisticsManager.instance.AddStatistics("Ranking", rank.ToString(), rank);
		}
		rankingText.text = text;
		return true;
	}

	public void OnOK()
	{
		Close();
		GAMEManager.instance.BackToMenu();
	}
}
