/*
 * Popup that offers to continue a battle for coins. OnCreate reads the recover count from
 * UserData, picks the matching shop entry, and shows its coin price on the OK button. OK only
 * sends ON_RECOVER_CONTINUE_CLICK and leaves any purchase or closing to whoever handles that
 * event. Close shuts the window through the UI module.
 */
using UniFramework;
using BrickGame.Battle;
using TMPro;
using UnityEngine.UI;

namespace BrickGame.Battle
{
    [Window(UILayer.UI, "Assets/Res/Module/Battle/Prefab/BattleMapReCoverWindow.prefab", false, 10)]
    class BattleMapReCoverWindow : UIWindow
    {
        private TextMeshProUGUI m_TMPTitle;
        private TextMeshProUGUI m_TMPDes;
        private Button m_ButtonOK;
        private TextMeshProUGUI m_TMPCoinCount;

        private Button m_ButtonClose;
        private BattleMapReCoverWindowData m_ViewData;

        #region 脚本工具生成的代码

        /// <summary>
        /// Child paths must match the prefab's hierarchy. The button listeners are wired here,
        /// once, when the widgets are found.
        /// </summary>
        protected override void ScriptGenerator()
        {
            m_TMPTitle = FindChildComponent<TextMeshProUGUI>(
                "SafeArea/Image/Text (TMP)_Title");
            m_TMPDes = FindChildComponent<TextMeshProUGUI>(
                "SafeArea/Image/Text (TMP)_Des");
            m_ButtonOK = FindChildComponent<Button>(
                "SafeArea/Image/Button_OK");
            m_TMPCoinCount = FindChildComponent<TextMeshProUGUI>(
                "SafeArea/Image/Button_OK/Text (TMP)_CoinCount");
            m_ButtonClose = FindChildComponent<Button>(
                "SafeArea/Image/Button_Close");
            m_ButtonOK.onClick.AddListener(OnClickOKBtn);
            m_ButtonClose.onClick.AddListener(OnClickCloseBtn);
        }

        #endregion

        #region 事件

        /// <summary>
        /// Does not close the window or spend coins itself; listeners of this event do that.
        /// </summary>
        private void OnClickOKBtn()
        {
            GameEvent.Send(BattleEventUI.ON_RECOVER_CONTINUE_CLICK);
        }

        private void OnClickCloseBtn()
        {
            GameModule.UI.CloseUI<BattleMapReCoverWindow>();
        }

        #endregion

        protected override void OnCreate()
        {
            // UserData must be a BattleMapReCoverWindowData; any other type leaves m_ViewData
            // null, and the next line then throws.
            m_ViewData = this.UserData as BattleMapReCoverWindowData;

            // The price depends on how many recoveries have happened, so each successive recovery
            // can map to a different shop entry.
            var currRecoverShopId = DefaultConfigHelper.GetCurrRecoverCostShopId(m_ViewData.recoverCount);
            var shopConfigAccessor = ConfigMgr.GetConfigAccessor<ShopConfigAccessor>();
            var shopConfig = shopConfigAccessor.GetConfig(currRecoverShopId);
            var coin = shopConfig.buy_coin_amount;
            m_TMPCoinCount.text = coin.ToString();
        }

        protected override void OnRefresh()
        {
        }
    }
}
