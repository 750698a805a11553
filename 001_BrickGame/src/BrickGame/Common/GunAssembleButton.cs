/*
 * A home-screen button, built on OpenViewButton for GunCollectionWindow, that shows a gun icon
 * taken from configuration and a current/max progress label. Init fetches the gun-assembly config
 * accessor and then calls Refresh, so the accessor has to be set before Refresh runs. Refresh
 * looks up the fixed config id 1, turns that entry's icon name into an asset path and loads the
 * sprite synchronously into the icon image.
 */
using BrickGame.Purchase;
using Cysharp.Threading.Tasks;
using HotFix.ConfigAccessor;
using HotFix.Event;
using HotFix.Manager;
using Obfuz;
using Obfuz.EncryptionVM;
using TMPro;
using UniFramework;
using UniFramework.Event;
using UnityEngine;
using UnityEngine.UI;

namespace BrickGame.Common
{
    /// <summary>
    /// Serializable, so Unity can store its sprite path and the two counts in the inspector.
    /// </summary>
    [System.Serializable]
    public class GunAssembleBtnData
    {
        public string spriteAssetPath;
        public int currNum;
        public int maxNum;
    }
    
    [ObfuzIgnore]
    public class GunAssembleButton : OpenViewButton<GunCollectionWindow>
    {
        [SerializeField] private Button m_ButtonGunAssemble;
        [SerializeField] private TextMeshProUGUI m_TMPProgress;
        [SerializeField] private Image m_ImageGunIcon;
        
        private GunAssembleConfigAccessor m_GunAssembleConfigAccessor;

        private void Awake()
        {
        }

        /// <summary>
        /// Sends the shared UI click sound through the audio event.
        /// </summary>
        protected override void OnClick()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
        }
        private void Init()
        {
            m_GunAssembleConfigAccessor = ConfigMgr.GetConfigAccessor<GunAssembleConfigAccessor>();
            Refresh();
        }
        
        private void Refresh()
        {
            var id = 1;
            // The id is fixed at 1, so the icon always comes from that one config entry.
            var gunAssembleConfig = m_GunAssembleConfigAccessor.GetConfig(id);
            RefreshIcon(GetAssetPath(gunAssembleConfig.icon_name));
        }

        private void RefreshIcon(string spriteAssetPath)
        {
            m_ImageGunIcon.sprite = GameModule.Resource.LoadSpriteSync(spriteAssetPath);
        }
        
        /// <summary>
        /// Builds the sprite path from the icon name; an icon name "X" becomes
        /// ".../GunsIcon/X.png".
        /// </summary>
        private string GetAssetPath(string iconName)
        {
            return $"Assets/Res/Module/GunGame/GunsIconAtlas/RawAtlas/GunsIcon/{iconName}.png";
        }

        /// <summary>
        /// Formats the label as "current/max"; 3 and 10 show "3/10".
        /// </summary>
        private void RefreshProgress(int currNum,int maxNum)
        {
            m_TMPProgress.text = $"{currNum}/{maxNum}";
        }

        private void RegisterEvents()
        {
            
        }

        private void UnRegisterEvents()
        {
            
        }
 
        private void OnDestroy()
        {
           UnRegisterEvents();
           
        }

    }
}
