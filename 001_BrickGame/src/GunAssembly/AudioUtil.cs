/*
 * Async AudioSource extensions, built on UniTask, that change the volume linearly over a given
 * time, one step per Update frame.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GunAssembly
{
    public static class AudioUtil
    {
        public static async UniTask FadeInAsync(this AudioSource source, float targetVolume, float duration)
        {
            // Elapsed grows by frame time. With duration 2 and targetVolume 1, a frame at 0.5 s
            // sets the volume to 0.25. A duration of zero or less skips the loop and jumps
            // straight to the target.
            float elapsed = 0f;
            source.volume = 0f;
            source.Play();

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                source.volume = Mathf.Lerp(0f, targetVolume, elapsed / duration);
                await UniTask.Yield(PlayerLoopTiming.Update); // 等待下一帧
            }

            source.volume = targetVolume; // 确保最终达到目标音量
        }

        public static async UniTask FadeOutAsync(this AudioSource source, float duration)
        {
            // The fade starts from whatever volume is current. After Stop the volume is put back,
            // so a later Play starts audible.
            float startVolume = source.volume;
            float elapsed = 0f;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                source.volume = Mathf.Lerp(startVolume, 0f, elapsed / duration);
                await UniTask.Yield(PlayerLoopTiming.Update); // 等待下一帧
            }

            source.volume = 0f; // 确保最终达到0
            source.Stop();
            source.volume = startVolume; // 还原原始音量
        }
    }
}
