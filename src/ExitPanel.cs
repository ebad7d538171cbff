/*
 * Confirmation box whose confirm button quits the application and whose cancel button only hides
 * the box; FlashData shows it.
 */
using UnityEngine;

//退出游戏的确认框
public class ExitPanel : MonoBehaviour
{
    public GameObject view;
    public UIButton confirmBut;
    public UIButton cancelBut;
    static ExitPanel instance;

    public static ExitPanel Instance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Buttons are wired in Awake, so both must be assigned before the object wakes.
        EventDelegate.Add(confirmBut.onClick, () =>
        {
            Application.Quit();
        });
        EventDelegate.Add(cancelBut.onClick, () =>
        {
            view.SetActive(false);
        });
    }

    public void FlashData()
    {
        view.SetActive(true);
    }
}
