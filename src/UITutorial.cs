/*
 * Paged tutorial viewer over one flat pages array. tutorialCounts splits that array into
 * consecutive groups, one per tutorial. tutorialIndex picks a group, or -1 to page through every
 * page. Opening pauses map play and marks the tutorial as shown in CryptedPlayerPrefs; closing
 * resumes map play.
 */
using UnityEngine;

public class UITutorial : UIBase
{
    public GameObject[] pages;
    public int pageIndex;
    public int[] tutorialCounts;
    public GameObject[] btns;
    public UnityEngine.UI.Text pageText;
    public GameObject exitBtn;

    /// <summary>
    /// -1 means all pages rather than one tutorial.
    /// </summary>
    public int tutorialIndex = -1;

    /// <summary>
    /// Page count for the current tutorial; 0 if the index is past the end of tutorialCounts.
    /// </summary>
    public int maxPageCount
    {
        get
        {
            if (tutorialIndex < 0)
            {
                return pages.Length;
            }
            if (tutorialCounts.Length <= tutorialIndex)
            {
                return 0;
            }
           
            return tutorialCounts[tutorialIndex];
        }
    }

    /// <summary>
    /// Converts a tutorial and a page within it to an index in pages by summing the earlier counts:
    /// with counts 2, 3 and 1, tutorial 2 page 0 is index 5. Returns -1 for an unknown or empty
    /// tutorial.
    /// </summary>
    private int GetPageIndex(int tIdx, int pIdx = 0)
    {
        if (tIdx < 0)
        {
            return pIdx;
        }

        if (tutorialCounts.Length <= tIdx)
        {
            return -1;
        }
        if (tutorialCounts[tIdx] == 0)
        {
            return -1;
        }

        int pageI = 0;
        if (tIdx >= 0)
        {
            for (int i = 0; i < tIdx; ++i)
            {
                pageI += tutorialCounts[i];
            }
        }

        return pageI + pIdx;
    }

    protected override bool OnOpen()
    {
        base.OnOpen();

        if (GAMEManager.instance.gameState == GameState.Play)
        {
            StageManager.instance.PauseStage();
        }

        this.pageIndex = 0;
        this.OpenPage(this.tutorialIndex, this.pageIndex);
        this.SetShown(this.tutorialIndex);

        return true;
    }
    protected override void OnClose()
    {
        if (GAMEManager.instance.gameState == GameState.Play)
        {
            StageManager.instance.ResumeStage();
        }

        base.OnClose();
    }
    public void OpenPage(int tIdx, int pIdx = 0)
    {
        var pageI = GetPageIndex(tIdx, pIdx);

        // Only the target page is shown; with -1 every page is hidden.
        for (int i = 0; i < pages.Length; ++i)
        {
            if (i != pageI && pages[i].activeSelf)
            {
                pages[i].SetActive(false);
            }
            else if ( i == pageI )
            {
                pages[i].SetActive(true);
            }
        }
        this.pageText.text = (pIdx + 1).ToString() + "/" + this.maxPageCount.ToString();

        // The exit button stays hidden until the last page of a tutorial; in all-pages mode it
        // always shows.
        if (tIdx >= 0 && 
            pIdx + 1 < maxPageCount)
        {
            exitBtn.SetActive(false);
        }
        else
        {
            exitBtn.SetActive(true);
        }

        // btns[0] is hidden on the first page and btns[1] on the last page.
        if (pIdx == 0)
        {
            btns[0].SetActive(false);
        }
        else
        {
            btns[0].SetActive(true);
        }

        if (pIdx + 1 == this.maxPageCount)
        {
            btns[1].SetActive(false);
        }
        else
        {
            btns[1].SetActive(true);
        }
    }

    /// <summary>
    /// Paging wraps: going past the last page returns to the first, and going back from the first
    /// page goes to the last.
    /// </summary>
    public void GoNextPage()
    {
        pageIndex++;
        if (pageIndex >= this.maxPageCount)
        {
            pageIndex = 0;
        }
        this.OpenPage(this.tutorialIndex, this.pageIndex);
    }
    public void GoPrevPage()
    {
        pageIndex--;
        if (pageIndex < 0)
        {
            pageIndex = this.maxPageCount - 1;
        }
        this.OpenPage(this.tutorialIndex, this.pageIndex);
    }

    /// <summary>
    /// Negative indices are not recorded.
    /// </summary>
    public void SetShown(int idx)
    {
        if (idx >= 0)
        {
            CryptedPlayerPrefs.SetInt("Tutorial"+idx, 1);
        }
    }
    public bool IsShown(int idx)
    {
        // Any stored non-zero value counts as shown.
        var data = CryptedPlayerPrefs.GetInt("Tutorial" + idx, 0);

        if (data == 0)
            return false;

        return true;
    }
}
