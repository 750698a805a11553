/*
 * Describes a block's starting setup: type, id, HP, size, and the sound, vibration and effect used
 * when it is destroyed. The two computed properties look up config values again on each read.
 */
namespace BrickGame.Battle
{
    public class BlockInitData
    {
        public MapConst.BlockType BlockType;
        public string ItemId;
        public int MaxHP;
        public int HitSoundId;
        public int ItemSizeX;
        public int ItemSizeY;
        public MapConst.BlockDestroyType DestroyType = MapConst.BlockDestroyType.CanDestroy;
        public int DestroySoundId;
        public int DestroyVibrate;
        public int DestroyVibratePhoneType;
        public int DestroyAniEffect;

        public string DestroyVibrateScreenName => DefaultConfigHelper.GetConfigString(DestroyVibrate);

        public string DestroyEffectUrl => ArtResourceUtil.GetResourcePath(DestroyAniEffect, true);
    }
}
