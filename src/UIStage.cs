/*
 * Stage definition and random map generator. InitStageMap fills three or four vertical sections,
 * each sectionBlock rows tall, with scattered road decorations, blocking objects and
 * section-specific objects, then places the boss above the last section. Placements are recorded
 * in objectPos as "x,y" strings. CheckProperPosition rejects a spot when that cell or its right,
 * upper or upper-right neighbour is taken, with x wrapping around blockCount. Generation yields
 * briefly between rows, so the work is spread over frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIStage : MonoBehaviour {

	[Header(" Graphic")]
	public Sprite stageImage;
	public Color stageColor;
    public Sprite rockImage;

	[Header(" Stage Data")]
	public string stageName;
	public string bossMonster;
	public int hpReward;
	public int atkReward;

    [Header(" Section Objects")]
	public string[] firstSectionObjects;
    public string[] secondSectionObjects;
    public string[] thirdSectionObjects;
    public string[] forthSectionObjects;

    [Header(" Normal Objects")]
	public string[] roadObjects;
	public string[] blockObjects;

    [Header(" Rewards")]
	public string[] monsterRewards;
	public string[] bossRewards;

    public int maxSection = 3;

    [Header(" Constants")]
	public float roadRate = 0.3f;
	public float blockRate = 0.5f;

    public float effRate = 0.07f;

    /// <summary>
    /// Occupied cells as "x,y" strings; cleared at the start of each map build.
    /// </summary>
    private List<string> objectPos = new List<string>();

    public IEnumerator InitStageMap()
    {
        objectPos.Clear();

        // The first section starts at row 13 rather than 0, so the bottom rows get no generated
        // objects.
        yield return StartCoroutine(InitSectionMap(13, StageManager.instance.sectionBlock, firstSectionObjects));
        yield return StartCoroutine(InitSectionMap(StageManager.instance.sectionBlock, StageManager.instance.sectionBlock * 2, secondSectionObjects));
        yield return StartCoroutine(InitSectionMap(StageManager.instance.sectionBlock * 2, StageManager.instance.sectionBlock * 3, thirdSectionObjects));
        
        // A fourth section is built only when maxSection exceeds 3.
        if (maxSection > 3)
        {
            yield return StartCoroutine(InitSectionMap(StageManager.instance.sectionBlock * 3, StageManager.instance.sectionBlock * 4, forthSectionObjects));
        }

		//boss
		UIMapObject bossObj = ObjectManager.instance.CreateMapObject (bossMonster, StageManager.instance.objectRoot);
		// The boss sits at column 0, ten rows above the last section; with sectionBlock 20 and
		// maxSection 3 that is row 70.
		this.AddObject (bossObj, 0, StageManager.instance.sectionBlock * maxSection + 10);
		bossObj.followCamera = true;

        ObjectManager.instance.ReorderObjects();
    }

	private IEnumerator InitSectionMap(int minHeight, int maxHeight, string[] effecters)
	{
        
		//background
		if (this.roadObjects.Length > 0)
		{
            for (int x = 0; x < StageManager.instance.blockCount; ++x)
            {
    			for (int y = minHeight; y < maxHeight; ++y)
    			{
                    int idx = Random.Range(0, this.roadObjects.Length);
                    if (Random.value < this.roadRate)
                    {
                        UIMapObject roadObj = ObjectManager.instance.CreateMapObject(this.roadObjects[idx], StageManager.instance.bgRoot);
                        roadObj.blockPosition = new Vector2(x, y);

                        //deviation
                        float xOffset = Random.Range(-StageManager.instance.blockSize.x * 0.3f, StageManager.instance.blockSize.x * 0.3f);
                        float yOffset = Random.Range(-StageManager.instance.blockSize.y * 0.3f, StageManager.instance.blockSize.y * 0.3f);
                        roadObj.mapPosition += new Vector2(xOffset, yOffset);
                    }
    			}
                yield return new WaitForSecondsRealtime(0.01f);
            }
		}

		//block
		if (this.blockObjects.Length > 0)
		{
 			for (int y = minHeight; y < maxHeight; ++y)
			{
				if (Random.value < this.blockRate)
				{
					// One block attempt per row, with probability blockRate. If the column is
					// taken it shifts once to the right, wrapping around, and AddObject checks the
					// new spot again.
					int x = Random.Range(0, StageManager.instance.blockCount);
					if (!this.CheckProperPosition(x, y))
					{
						x = (x+1) % StageManager.instance.blockCount;
					}

					int index = Random.Range(0, this.blockObjects.Length);
					UIMapObject blockObj = ObjectManager.instance.CreateMapObject(blockObjects[index], StageManager.instance.objectRoot);
					if (this.AddObject(blockObj, x, y))
					{
						// After a block is placed, the loop skips ahead so the next candidate row
						// is 9 rows later; a rejected block is destroyed.
						y += 8;
					}
					else
					{
						Destroy(blockObj.gameObject);
					}
				}
                yield return new WaitForSecondsRealtime(0.01f);
            }
		}

		//effect
		if (effecters.Length > 0)
        {
            // Section objects are drawn without repeats from a copy of the list, over up to 300
            // passes through the rows. Each row gets one try with probability effRate, and a
            // placed object removes its name from the copy and skips 2 rows.
            var objList = new List<string>(effecters);

            for (int i = 0; i < 300 && objList.Count > 0; ++i)
            {
                for (int y = minHeight; y < maxHeight; ++y)
    			{
                    int x = Random.Range(0, StageManager.instance.blockCount);

    				if (Random.value < this.effRate)
    				{
                        if (!this.CheckProperPosition(x, y))
                        {
                            continue;
                        }

                        if (objList.Count > 0)
                        {
                            int index = Random.Range(0, objList.Count);
                            UIMapObject effObj = ObjectManager.instance.CreateMapObject(objList[index], StageManager.instance.objectRoot);
                            if (this.AddObject(effObj, x, y))
                            {
                                objList.RemoveAt(index);
                                y += 2;
                            }
                            else
                            {
                                Destroy(effObj.gameObject);
                            }
                        }
                        else
                        {
                            break;
                        }
    				}
    			}
                // Yields only on every 30th pass, starting with the first.
                if (i % 30 == 0)
                {
                    yield return new WaitForSecondsRealtime(0.01f);
                }
            }
		}
	}

    /// <summary>
    /// An object with an effectArea claims every cell in that area and fails if any of them is
    /// occupied; any other object claims just its own cell. Nothing is recorded on failure.
    /// </summary>
    private bool AddObject(UIMapObject obj, int x, int y)
    {
        obj.blockPosition = new Vector2(x, y);

        if (obj.effectArea.Length > 0)
        {
            var effText = new string[obj.effectArea.Length];

            for (int i = 0; i < obj.effectArea.Length; ++i)
            {
                int ex = x + (int)obj.effectArea[i].x;
                int ey = y + (int)obj.effectArea[i].y;

                if (!this.CheckProperPosition(ex, ey))
                {
                    return false;
                }

                // The stored x wraps around blockCount to match CheckProperPosition.
                effText[i] = (ex % StageManager.instance.blockCount) + "," + ey;
            }

            for (int i =0; i < effText.Length; ++i)
            {
                objectPos.Add(effText[i]);
            }
            return true;
        }

        if (!this.CheckProperPosition(x, y))
        {
            return false;
        }
        objectPos.Add(x + "," + y);
        return true;
    }
    private bool CheckProperPosition(int x, int y)
    {
        // Checks a 2x2 square; with blockCount 5 and x 4, it checks columns 4 and 0.
        x %= StageManager.instance.blockCount;
        int x2 = (x+1) % StageManager.instance.blockCount;
        int y2 = y+1;
        string s1 = x + "," + y;
        string s2 = x2 + "," + y;
        string s3 = x + "," + y2;
        string s4 = x2 + "," + y2;

        if (this.objectPos.Contains(s1) || this.objectPos.Contains(s2) || this.objectPos.Contains(s3) || this.objectPos.Contains(s4))
        {
            return false;
        }

        return true;
    }
}
