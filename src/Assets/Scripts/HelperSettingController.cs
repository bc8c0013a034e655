/*
 * Shows and toggles three helper options kept as static flags on Controller: needHelp,
 * isStrategyGridView and isBattleGridView. Show writes the localized labels, then picks each
 * status text from the current flag. Each Change method flips one flag and calls Show again, so
 * the panel always matches the flags. Because the flags are static, they hold beyond this panel's
 * lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperSettingController : MonoBehaviour {
    
    public Button backButton;//返回游戏
    public Button showHelperLeftButton;
    public Button showHelperRightButton;
    public Button showBigMapGridLeftButton;
    public Button showBigMapGridRightButton;
    public Button showBattleGridLeftButton;
    public Button showBattleGridRightButton;

    public Text backText;//返回游戏
    public Text showHelperText;
    public Text showHelperStatus;
    public Text showBigMapGridText;
    public Text showBigMapGridStatus;
    public Text showBattleGridText;
    public Text showBattleGridStatus;

    /// <summary>
    /// Labels come from fixed menu ids. Each status shows menu string 13 when its flag is true and
    /// 14 when it is false.
    /// </summary>
    public void Show()
    {
        backText.text=LanguageCollect.Instance.GetMenuName(11);
        showHelperText.text=LanguageCollect.Instance.GetMenuName(68);
        showBigMapGridText.text=LanguageCollect.Instance.GetMenuName(69);
        showBattleGridText.text=LanguageCollect.Instance.GetMenuName(70);

        if(Controller.needHelp)
        {
            showHelperStatus.text=LanguageCollect.Instance.GetMenuName(13);
        }
        else
        {
            showHelperStatus.text=LanguageCollect.Instance.GetMenuName(14);
        }

        if(Controller.isStrategyGridView)
        {
            showBigMapGridStatus.text=LanguageCollect.Instance.GetMenuName(13);
        }
        else
        {
            showBigMapGridStatus.text=LanguageCollect.Instance.GetMenuName(14);
        }

        if(Controller.isBattleGridView)
        {
            showBattleGridStatus.text=LanguageCollect.Instance.GetMenuName(13);
        }
        else
        {
            showBattleGridStatus.text=LanguageCollect.Instance.GetMenuName(14);
        }
    }

    /// <summary>
    /// Flipping before Show matters: Show only reads the flags, so the order decides which status
    /// is drawn.
    /// </summary>
    public void ChangeHelper()
    {
        Controller.needHelp=!Controller.needHelp;
        Show();
    }

    public void ChangeBigMapGrid()
    {
        Controller.isStrategyGridView=!Controller.isStrategyGridView;
        Show();
    }

    public void ChangeBattleGrid()
    {
        Controller.isBattleGridView=!Controller.isBattleGridView;
        Show();
    }
}
