using System.Collections.Generic;
using UnityEngine;

public class AddChickenWin : MonoBehaviour
{
    public UIButton confirmBut;
    public UIButton cancelBut;
    // Start is called before the first frame update
    void Start()
    {
        EventDelegate.Add(confirmBut.onClick, () =>
        {
            OnConfirm();
        });
        EventDelegate.Add(cancelBut.onClick, () =>
        {
            OnCancel();
        });
    }
    /// <summary>
    /// Refills the flock to eight, each new one a random type 0 to 2, then clears the result screen
    /// and resumes the battle.
    /// </summary>
    private void OnConfirm()
    {
        gameObject.SetActive(false);
        // The full flock minus the current count; at eight or more the loop runs zero times and an
        // empty list is passed on.
        var num = GameManager.Instance().totalCheckenNum - ScenceManager.Instance().curChickenList.Count;
        List<int> createList = new List<int>();
        for (int i = 0; i < num; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so this yields 0, 1 or 2.
            var randomIndex = Random.Range(0, 3);
            createList.Add(randomIndex);
        }
        ScenceManager.Instance().AddNewChecken(createList);

        ClearingPanel.Instance().Reset();
        ClearingPanel.Instance().view.gameObject.SetActive(false);

        // Reset before Show so the battle resumes as not failed.
        GameManager.Instance().failed = false;

        BattlePanel.Instance().Show(true);
    }
    private void OnCancel()
    {
        gameObject.SetActive(false);
    }
    public void FlashData()
    {

    }
}
