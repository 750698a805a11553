using System.Collections.Generic;
using BrickGame.Battle;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;
using AudioType = UniFramework.AudioType;

namespace BrickGame
{
    /// <summary>
    /// Plays the game's sound requests: the id (or a click's key, the row's res_name) is looked up
    /// in the audio table and the row's clip plays by the row's type, music looping on one track
    /// and sounds once, at the row's volume (a percent) and play_speed. A type that
    /// GameModule.Audio has switched off starts nothing, and the music follows the Music switch.
    /// </summary>
    public class AudioManager : SingleMonoInstance<AudioManager>
    {
        private AudioSource m_Music;
        private AudioSource m_Sound;

        private static AudioConfigAccessor Accessor => ConfigMgr.GetConfigAccessor<AudioConfigAccessor>();

        protected override void DoAwake()
        {
        }

        public void Init()
        {
            m_Music = gameObject.AddComponent<AudioSource>();
            m_Music.loop = true;
            m_Sound = gameObject.AddComponent<AudioSource>();
            GameEvent.AddEventListener<int>(NoticeConst.SOUND_SCENE_BGM_PLAY, id => Play(Accessor.GetConfig(id), 1f));
            GameEvent.AddEventListener<(int id, int)>(NoticeConst.SOUND_EFFECT_PLAY, data => Play(Accessor.GetConfig(data.id), 1f));
            GameEvent.AddEventListener<BattleAudioData>(BattleEvent.LUA_SOUND_EFFECT_PLAY, data => Play(Accessor.GetConfig(data.Id), data.Speed));
            GameEvent.AddEventListener<Dictionary<string, float>>(BattleEvent.LUA_SOUND_EFFECT_PLAY,
                data => Play(Accessor.GetConfig((int)data["Id"]), data["Speed"]));
            GameEvent.AddEventListener<string>(AudioEvent.s_AudioEvent, key => Play(Accessor.GetConfig(key), 1f));
        }

        /// <summary>
        /// Music requested while switched off is kept as the track, and starts when the switch goes on.
        /// </summary>
        private void Play(AudioConfig config, float speed)
        {
            if (config == null)
            {
                return;
            }

            var type = (AudioType)config.type;
            var clip = GameModule.Resource.LoadAsset<AudioClip>($"Assets/Res/Audio/{config.res_name}.wav");
            bool on = GameModule.Audio.GetEnable(type);
            var source = type == AudioType.Music ? m_Music : m_Sound;
            source.volume = config.volume / 100f;
            source.pitch = config.play_speed * speed;
            if (type == AudioType.Music)
            {
                m_Music.clip = clip;
                if (on)
                {
                    m_Music.Play();
                }
            }
            else if (on)
            {
                m_Sound.PlayOneShot(clip);
            }
        }

        private void Update()
        {
            if (m_Music == null || m_Music.clip == null || GameModule.Audio.MusicEnable == m_Music.isPlaying)
            {
                return;
            }

            if (GameModule.Audio.MusicEnable)
            {
                m_Music.Play();
            }
            else
            {
                m_Music.Stop();
            }
        }
    }
}
