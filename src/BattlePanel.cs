/*
 * Runs the in-battle HUD. Awake registers the singleton, hooks each button's onClick to a private
 * handler, and starts InitE, which waits for GameManager.hasInit before writing coin and energy.
 * While the settings view is closed, Update refreshes every counter from GameManager and
 * ScenceManager about once a second. Speed, pause, settings and Show all write Time.timeScale, and
 * curSpeed is remembered so that Show(true) resumes at the chosen speed. OnGUI turns a left click
 * on the scene into a forced target for every cock, and Warring shows a floating message animated
 * with DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class BattlePanel : MonoBehaviour
{
    public GameObject view;
    public UILabel wave;
    public UILabel killMonNum;
    public UILabel bulletNum;
    public UILabel checkenNum;
    public UILabel coinNum;
    public UILabel energyNum;
    public UILabel adCoinNum;
    public UIButton addCoinByADBut;
    public UIButton showInfoBut;
    public UIButton specailButA;
    public UIButton specailButB;
    public UIButton specailButC;
    public UIButton cockBut;
    public UIButton speedBut;
    public UIButton pauseBut;
    public GameObject pauseWin;
    public UILabel pauseAdCoinNum;
    public UILabel warringLabel;
    public UIButton showTestBut;
    public GameObject testG;
    public UIButton addTenWave;
    public UIButton addMillionCoin;
    public UIButton addLevel;
    public UIButton settingBut;
    private int curSpeed = 1;
    /// <summary>
    /// Set by the first BattlePanel whose Awake runs; later instances leave it unchanged.
    /// </summary>
    private static BattlePanel instance;

    private int showTestRefNum;
    public static BattlePanel Instance()
    {
        return instance;
    }
    void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }
        // The handlers are wired in Awake, so they are in place before any Start runs.
        EventDelegate.Add(showTestBut.onClick, () =>
            {
                OnShowTest();
            });
        EventDelegate.Add(addCoinByADBut.onClick, () =>
        {
            OnAddCoinByAD();
        });
        EventDelegate.Add(showInfoBut.onClick, () =>
        {
            OnShowInfo();
        });
        EventDelegate.Add(specailButA.onClick, () =>
        {
            OnUseSpecail(0);
        });
        EventDelegate.Add(specailButB.onClick, () =>
        {
            OnUseSpecail(1);
        });
        EventDelegate.Add(specailButC.onClick, () =>
        {
            OnUseSpecail(2);
        });
        EventDelegate.Add(speedBut.onClick, () =>
        {
            OnSetSpeed();
        });
        EventDelegate.Add(pauseBut.onClick, () =>
        {
            OnPause();
        });
        EventDelegate.Add(addTenWave.onClick, () =>
        {
            OnAddWaveByEdit();
        });
        EventDelegate.Add(addMillionCoin.onClick, () =>
        {
            OnAddCoinByEdit();
        });
        EventDelegate.Add(addLevel.onClick, () =>
        {
            OnAddLevelByEdit();
        });
        EventDelegate.Add(settingBut.onClick, () =>
        {
            OnShowSetting();
        });

        warringLabel.gameObject.SetActive(false);

        StartCoroutine(InitE());
    }
    private void OnShowTest()
    {
        showTestRefNum++;
        // The test group toggles on exactly the fifth press; later presses keep raising the count
        // and never toggle it again.
        if (showTestRefNum == 5)
        {
            testG.gameObject.SetActive(!testG.activeSelf);
        }
    }

    System.Collections.IEnumerator InitE()
    {
        // Skips one frame, then polls every frame until GameManager reports that it is
        // initialised.
        yield return null;
        while (true)
        {
            if (GameManager.Instance().hasInit)
            {
                break;
            }
            yield return null;
        }
        coinNum.text = GameManager.Instance().coinNum.ToString();
        energyNum.text = GameManager.Instance().energyNum.ToString();
    }

    void Start()
    {
        testG.gameObject.SetActive(false);
    }
    private void OnAddCoinByAD()
    {
        var num = GetCoinNumByAD();
        ADManager.Instance().ShowRewardAd(num);
    }
    public int GetCoinNumByAD()
    {
        // Uses integer division, so the reward rises in steps every 20 waves. For example, wave 45
        // gives 45/20 = 2, then 2*100+50 = 250, and waves 0 to 19 give 50.
        return GameManager.Instance().curWave / 20 * 100 + 50;
    }
    private void OnShowInfo()
    {
        CockInfoPanel.Instance().FlashData();
        Show(false);
    }

    private void OnUseSpecail(int index)
    {
    }
    private void OnSetSpeed()
    {

        // Switches between 1 and 2, so the first press makes the label read "×2".
        if (curSpeed == 1)
        {
            curSpeed = 2;
        }
        else
        {
            curSpeed = 1;
        }

        Time.timeScale = curSpeed;
        speedBut.transform.Find("Label").GetComponent<UILabel>().text = "×" + curSpeed;
    }
    private bool curPauseState = false;
    private void OnPause()
    {

        // Pausing calls Show(false), which enables the blur and sets timeScale to 0; unpausing
        // calls Show(true), which restores curSpeed.
        curPauseState = !curPauseState;
        pauseBut.GetComponent<UISprite>().color = curPauseState ? Color.white : Color.green;
        Show(!curPauseState);
        pauseWin.gameObject.SetActive(curPauseState);
        // Recomputed on each toggle, so the ad reward matches the current wave.
        pauseAdCoinNum.text = GetCoinNumByAD().ToString();
        pauseBut.transform.Find("pauseIcon").GetComponent<UISprite>().spriteName = curPauseState ? "pause" : "play";

        pauseWin.GetComponent<PauseWin>().FlashData();

    }

    private void OnAddWaveByEdit()
    {
        GameManager.Instance().InitWaveData();
        GameManager.Instance().curWave += 10;
        // Written here at once, because Update's next refresh can be up to a second away.
        wave.text = GameManager.Instance().curWave.ToString();
    }
    private void OnAddCoinByEdit()
    {
        GameManager.Instance().coinNum += 100000;
    }
    private void OnAddLevelByEdit()
    {
        foreach (var item in ScenceManager.Instance().curCockList)
        {
            // UpdataLevel raises both the bullet's level and its data's level by nine.
            item.UpdataLevel(9);
        }
    }
    private void OnShowSetting()
    {
        GameManager.Instance().InitGameScence(true);
        GameManager.Instance().setIsOver = false;
        SettingPanel.Instance().view.SetActive(true);
        // While the setting view is active, Update skips the periodic refresh and the Escape
        // check.
        Time.timeScale = 0;
    }
    void Update()
    {
        if (!SettingPanel.Instance().view.activeSelf)
        {
            // refTime starts at 0, so the first refresh comes once Time.time passes one second.
            if ((Time.time - refTime) > 1f)
            {
                refTime = Time.time;
                FlashData();
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ExitPanel.Instance().FlashData();
            }
        }
    }
    public void FlashData()
    {
        // Shows current and total chickens, such as "5/8".
        checkenNum.text = ScenceManager.Instance().curChickenList.Count + "/" + GameManager.Instance().totalCheckenNum;
        coinNum.text = GameManager.Instance().coinNum.ToString();
        energyNum.text = GameManager.Instance().energyNum.ToString();
        adCoinNum.text = "+" + GetCoinNumByAD().ToString();
        wave.text = GameManager.Instance().curWave.ToString();
        killMonNum.text = GameManager.Instance().killMonNum.ToString();
        bulletNum.text = GameManager.Instance().bulletNum.ToString();
    }
    private float refTime;
    public GameObject pointPrefab;
    private int preFrameCount;
    void OnGUI()
    {
        preFrameCount = Time.frameCount;
        RaycastHit hit;
        // Needs all four conditions: the pointer is not over an NGUI widget, setIsOver is true,
        // the left button was released this frame, and a main-camera ray hits a collider.
        if (!UICamera.isOverUI && GameManager.Instance().setIsOver && Input.GetMouseButtonUp(0)
         && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {

            var pos = hit.point;
            // Flattens the hit point onto the z = 0 plane before it is handed to every cock.
            pos.z = 0;
            for (int i = 0; i < ScenceManager.Instance().curCockList.Count; i++)
            {
                ScenceManager.Instance().curCockList[i].forceTagetPos = pos;
            }
        }
    }
    public Vector3 forceTagetPos;
    private void SetCockTarget(Monster hitMon)
    {
        forceTagetPos = hitMon.transform.position;

        Destroy(hitMon.gameObject);
        for (int i = 0; i < ScenceManager.Instance().curCockList.Count; i++)
        {
            ScenceManager.Instance().curCockList[i].forceTagetPos = forceTagetPos;
        }

    }

    Tween moveTween;
    Tween fadeTween;
    public void Warring(string str)
    {
        // Kills the previous tweens first, so a new warning starts over instead of fighting an
        // unfinished move or fade.
        moveTween.Kill();
        fadeTween.Kill();
        warringLabel.text = str;
        warringLabel.gameObject.SetActive(true);
        // Each warning starts at y = 100 in opaque black. After one second it rises to y = 500 and
        // fades to transparent over 1.5 seconds, and the move tween's completion then hides the
        // label.
        warringLabel.transform.localPosition = Vector3.up * 100f;
        warringLabel.color = Color.black;


        moveTween = DOTween.To(() => { return warringLabel.transform.localPosition; }, (x) => { warringLabel.transform.localPosition = x; }, Vector3.up * 500f, 1.5f).SetDelay(1f).OnComplete(HideWarring);
        fadeTween = DOTween.To(() => { return warringLabel.color; }, (x) => { warringLabel.color = x; }, new Color(0, 0, 0, 0), 1.5f).SetDelay(1f);
    }
    void HideWarring()
    {
        warringLabel.gameObject.SetActive(false);
    }
    public void Show(bool show = true)
    {
        // The blur is on exactly while the HUD view is hidden, and time stops then too.
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = !show;
        view.gameObject.SetActive(show);
        Time.timeScale = show ? curSpeed : 0;
    }
}
