/*
 * Returns to the Home scene; awaiting DoBackHome completes when the scene load does.
 */
using Cysharp.Threading.Tasks;

namespace BrickGame {
    public class BackHomeLogic {


        public async UniTask DoBackHome() {
            await UniSceneUtil.LoadSceneAsync("Home");

        }

    }
}
