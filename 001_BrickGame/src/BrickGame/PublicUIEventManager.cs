/*
 * Singleton that, once Init is called, routes the global open and close loading-window events to
 * LoadingWindow. Close requests are relayed as CLOSE_LOADING_WINDOW_INNER, so the window still
 * applies its minimum display time.
 */
using UniFramework.Utils;
using UniFramework;
using UniFramework.Event;
using UnityEngine;

namespace BrickGame {
    public class PublicUIEventManager : SingleInstance<PublicUIEventManager> {

        public void Init()
        {
            RegisterEvent();
        }

        private void RegisterEvent()
        {
            GameEvent.AddEventListener(NoticeConst.OPEN_LOADING_WINDOW, () =>
            {
                GameModule.UI.ShowUI<LoadingWindow>();
            });

            GameEvent.AddEventListener(NoticeConst.CLOSE_LOADING_WINDOW, () =>
            {
                GameEvent.Send(NoticeConst.CLOSE_LOADING_WINDOW_INNER);
            });
        }
    }
}
