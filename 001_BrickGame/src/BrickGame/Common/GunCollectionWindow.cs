/*
 * A UI window with three gun buttons, each of which sends the level event for entering gun repair
 * with that gun's weapon id. Whatever listens to that event decides what happens next.
 * ScriptGenerator looks up the buttons by their child paths under SafeArea and attaches one click
 * handler to each.
 */
using BrickGame.Gun;
using Cysharp.Threading.Tasks;
using HotFix;
using TMPro;
using UniFramework;
using UniFramework.Event;
using UniFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using WindowAttribute = UniFramework.WindowAttribute;

namespace BrickGame.Common
{
    [Window(UILayer.UI, prefab: "Assets/Res/Module/Home/Prefab/GunCollectionWindow.prefab", true)]
    public class GunCollectionWindow : UIWindow
    {
        /// <summary>
        /// The three weapon ids, in the same order as the buttons: 10, 7 and 2. The handlers write
        /// these ids as literals, so changing this array alone does not change what they send.
        /// </summary>
        public static int[] GunsId ={10, 7, 2};

        private Button m_ButtonGun1911;
        private Button m_ButtonGunM4;
        private Button m_ButtonGunAk;

        protected override void ScriptGenerator()
        {
            m_ButtonGun1911 = this.FindChildComponent<Button>("SafeArea/Button_Gun1911");
            m_ButtonGunM4 = this.FindChildComponent<Button>("SafeArea/Button_GunM4");
            m_ButtonGunAk = this.FindChildComponent<Button>("SafeArea/Button_GunAk");
            m_ButtonGun1911.onClick.AddListener(OnClickGun1911Btn);
            m_ButtonGunM4.onClick.AddListener(OnClickGunM4Btn);
            m_ButtonGunAk.onClick.AddListener(OnClickGunAkBtn);
        }

        private void OnClickGun1911Btn()
        {
            Debug.Log("Oi");
            // Each click sends a new GunEnterData, so listeners receive weapon id 10.
            GameEvent.Send(LevelEvent.s_EnterGunRepair,new GunEnterData()
            {
                weaponId = 10,
            });
        }

        private void OnClickGunM4Btn()
        {
            // Same event as the first button, with weapon id 7.
            GameEvent.Send(LevelEvent.s_EnterGunRepair,new GunEnterData()
            {
                weaponId = 7,
            });
        }
        private void OnClickGunAkBtn()
        {
            // Same event, with weapon id 2.
            GameEvent.Send(LevelEvent.s_EnterGunRepair,new GunEnterData()
            {
                weaponId = 2,
            });
        }
    }
}
