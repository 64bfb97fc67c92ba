using UnityEngine;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Holds the saved run and the data version in CryptedPlayerPrefs, and statistics in binary files
/// under the persistent data path. It is reached through GAMEManager, so it must sit among that
/// object's children.
/// </summary>
public class DataManager: MonoBehaviour
{
    public static DataManager instance
    {
        get { return GAMEManager.instance.dataMgr; }
    }

    /// <summary>
    /// 데이터 버전 읽기
    /// </summary>
    public string GetDataVersion()
    {
        return CryptedPlayerPrefs.GetString("DataVersion", string.Empty);
    }

    /// <summary>
    /// 데이터 업데이트
    /// </summary>
    public void UpdateData(string newVersion, Commons.SimpleDelegate callback)
    {
        // 데이터 버전 저장
        CryptedPlayerPrefs.SetString("DataVersion", newVersion);

        if(callback != null) callback();
    }

    /// <summary>
    /// 저장된 데이터가 존재하는지 확인
    /// </summary>
    public bool ExistsSavedData()
    {
        // 종료 시 플레이중인 플레이어가
        // 존재했는지 확인
        int isSaved = CryptedPlayerPrefs.GetInt("IsSaved", 0);

        // "IsSaved" has three states: 1 is a live save, a negative value is a switched-off save,
        // and 0 or missing means none. Only 1 counts as saved here.
        return (isSaved == 1);
    }

    /// <summary>
    /// 이어하기 전용
    /// </summary>
    public void ReactiveSavedPlayer()
    {
        int isSaved = CryptedPlayerPrefs.GetInt("IsSaved", 0);

        // Only a switched-off save is flipped back, so a missing save stays at 0 and a live one
        // stays at 1.
        if(isSaved < 0)
            // 이어하기 버튼 눌렀을 때만 호출
            CryptedPlayerPrefs.SetInt("IsSaved", -isSaved);
    }

    /// <summary>
    /// 저장된 데이터 비활성화(플레이어 사망 혹은 시작 시)
    /// </summary>
    public void DeactiveSavedPlayer()
    {
        int isSaved = CryptedPlayerPrefs.GetInt("IsSaved", 0);

        // The negation is unconditional: 1 becomes -1, 0 stays 0, and a second call turns -1 back
        // into 1.
        CryptedPlayerPrefs.SetInt("IsSaved", -isSaved);
    }

    /// <summary>
    /// [NewGame/Continue]버튼에서 호출
    /// </summary>
    public void InitUserData(bool isNewGame)
    {
        if(isNewGame)
        {
            GAMEManager.instance.stageIndex = 0;

            // 새로 시작(= 저장된 플레이어 제거)
            RemoveSavedPlayer();
        }
        else
        {
            GAMEManager.instance.stageIndex = CryptedPlayerPrefs.GetInt("StageIndex", 0);
        }

        // 통계 초기화
        StatisticsManager.instance.InitStatistics(isNewGame);

        // 새 게임 여부 설정
        GAMEManager.instance.newGame = isNewGame;
    }

    /// <summary>
    /// 저장된 플레이어 제거
    /// </summary>
    public void RemoveSavedPlayer()
    {
        // 저장된 플레이어 존재하지 않으면 스킵
        int isSaved = CryptedPlayerPrefs.GetInt("IsSaved", 0);
        // Only a live save is removed; a switched-off save with a negative flag keeps all its
        // keys.
        if(isSaved != 1) return;

        CryptedPlayerPrefs.DeleteKey("StageIndex");
        CryptedPlayerPrefs.DeleteKey("StageName");
        CryptedPlayerPrefs.DeleteKey("IsSaved");
        CryptedPlayerPrefs.DeleteKey("DamageUpgrade");
        CryptedPlayerPrefs.DeleteKey("HealthUpgrade");
        CryptedPlayerPrefs.DeleteKey("CurrHealth");

        // CardCount is read before its key is deleted, because the loop needs it to know how many
        // "CardN" keys exist.
        int cardCount = CryptedPlayerPrefs.GetInt("CardCount", 0);
        for(int i = 0; i < cardCount; i++)
        {
            CryptedPlayerPrefs.DeleteKey("Card" + i);
        }

        // 다음 플레이에 카드목록 복원 방지
        if(UIPlayer.instance != null) UIPlayer.instance.cardIsInited = false;

        // Deleted last for the same reason.
        CryptedPlayerPrefs.DeleteKey("CardCount");
    }

    /// <summary>
    /// 통계 저장
    /// </summary>
    public void SaveUserData()
    {
        SaveStatistics(StatisticsManager.instance.totalPlayStatistics);
        SaveStatistics(StatisticsManager.instance.currPlayStatistics);
    }

    /// <summary>
    /// 스테이지, 정보 저장
    /// </summary>
    public void SavePlayer(UIPlayer player)
    {
        CryptedPlayerPrefs.SetInt("IsSaved", 1);
        CryptedPlayerPrefs.SetInt("StageIndex", GAMEManager.instance.stageIndex);
        // stageIndex must be a valid index into prefStages here.
        CryptedPlayerPrefs.SetString("StageName", StageManager.instance.prefStages[GAMEManager.instance.stageIndex].GetComponent<UIStage>().stageName);
        // Written with the save so the version check in LoadPlayer passes for the build that made
        // it.
        CryptedPlayerPrefs.SetString("DataVersion", GAMEManager.instance.dataVersion);

        CryptedPlayerPrefs.SetInt("DamageUpgrade", player.damageUpgrade);
        CryptedPlayerPrefs.SetInt("HealthUpgrade", player.healthUpgrade);
        CryptedPlayerPrefs.SetInt("CurrHealth", player.currHealthPoint);

        // 현재 카드 수 설정
        CryptedPlayerPrefs.SetInt("CardCount", player.currCardCount);

        // 해당하는 카드 ID 설정
        for(int i = 0; i < player.currCardCount; i++)
        {
            // haveCardList must hold at least currCardCount entries; three cards are stored as
            // Card0, Card1 and Card2. The card's object name is the id that UICard.Create gets
            // back on load.
            CryptedPlayerPrefs.SetString("Card" + i, player.haveCardList[i].name);
        }
    }

    /// <summary>
    /// 이어하기 버튼에 저장된 스테이지명 표시
    /// </summary>
    public string GetSavedStageName()
    {
        return CryptedPlayerPrefs.GetString("StageName", string.Empty);
    }

    /// <summary>
    /// 스테이지, 정보 불러옴
    /// </summary>
    public bool LoadPlayer(UIPlayer player)
    {
        // 저장된 데이터 존재하지 않으면 스킵
        int isSaved = CryptedPlayerPrefs.GetInt("IsSaved", 0);
        if(isSaved != 1) return false;

        // 저장된 기준 버전이 다르면 스킵
        if(CryptedPlayerPrefs.GetString("DataVersion", string.Empty) != GAMEManager.instance.dataVersion) return false;

        // Reaching here means the flag is 1 and the stored version equals the running one. Any
        // other case has already returned false with the player untouched.
        GAMEManager.instance.stageIndex = CryptedPlayerPrefs.GetInt("StageIndex", 0);

        player.damageUpgrade = CryptedPlayerPrefs.GetInt("DamageUpgrade", 0);
        player.healthUpgrade = CryptedPlayerPrefs.GetInt("HealthUpgrade", 0);
        player.currHealthPoint = CryptedPlayerPrefs.GetInt("CurrHealth", 0);

        // 해당하는 카드 복원
        int cardCount = CryptedPlayerPrefs.GetInt("CardCount", 0);
        for(int i = 0; i < cardCount; i++)
        {
            string cardId = CryptedPlayerPrefs.GetString("Card" + i, string.Empty);
            // A missing card key gives an empty id, which is still passed to UICard.Create.
            player.AddCard(UICard.Create(player, cardId, OpenMode.Use, true));
        }

        // 다음에 새로 시작했을 때 카드 복원 안되도록
        player.cardIsInited = true;

        return true;
    }

    /// <summary>
    /// 통계 저장
    /// </summary>
    public void SaveStatistics(Statistics stat)
    {
        if(stat == null) return;

        // 직렬화
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = null;

        // Only an empty statisticsId goes to TotalData.stat; every other id shares CurrData.stat.
        // File.Create overwrites the previous file.
        if(string.IsNullOrEmpty(stat.statisticsId))
        {
            // 전체 통계는 파일 이름 고정
            file = File.Create(Path.Combine(Application.persistentDataPath, "TotalData.stat"));
        }
        else
        {
            // 현재 플레이 통계는 파일 이름 고정
            file = File.Create(Path.Combine(Application.persistentDataPath, "CurrData.stat"));
        }

        // 통계 저장
        bf.Serialize(file, stat);
        file.Close();

        // 데이터 버전 저장
        CryptedPlayerPrefs.SetString("DataVersion", GAMEManager.instance.dataVersion);
    }

    /// <summary>
    /// 통계 로드
    /// </summary>
    public Statistics LoadStatistics(string statId = "")
    {
        // A fresh Statistics is returned whenever nothing valid can be read: a version mismatch, a
        // missing file or a failed read.
        Statistics st = new Statistics(statId);
        FileStream file = null;
        // With no stored DataVersion, the default is the running version, so a first run still
        // reads any files that are present.
        try
        {
            // 현재 통계 정보를 읽은 데이터의 기준 버전이
            // 다르면 아예 통계 읽지 않고 빈 통계를 리턴
            if(CryptedPlayerPrefs.GetString("DataVersion", GAMEManager.instance.dataVersion) == GAMEManager.instance.dataVersion)
            {
                // 역직렬화
                BinaryFormatter bf = new BinaryFormatter();

                if(string.IsNullOrEmpty(statId))
                {
                    // 파일이 있으면
                    // 전체 통계
                    if(File.Exists(Path.Combine(Application.persistentDataPath, "TotalData.stat")))
                    {
                        file = File.Open(Path.Combine(Application.persistentDataPath, "TotalData.stat"), FileMode.Open);
                        // The "as" cast leaves the fresh object in place when the file holds some
                        // other type.
                        Statistics loadStat = bf.Deserialize(file) as Statistics;
                        if(loadStat != null)
                        {
                            // 통계 셋
                            st = loadStat;
                        }
                        file.Close();
                    }
                }
                else
                {
                    // 헌재 플레이 통계
                    if(File.Exists(Path.Combine(Application.persistentDataPath, "CurrData.stat")))
                    {
                        file = File.Open(Path.Combine(Application.persistentDataPath, "CurrData.stat"), FileMode.Open);
                        Statistics loadStat = bf.Deserialize(file) as Statistics;
                        if(loadStat != null)
                        {
                            // 통계 셋
                            st = loadStat;
                        }
                        file.Close();
                    }
                }
            }
        }
        catch
        {
            // 기존 통계 로드 실패하면
            // 새로 통계 생성
            if(file != null) file.Close();
            // The id is reset to the requested one before returning the fallback.
            st.statisticsId = statId;
            return st;
        }

        return st;
    }
}
