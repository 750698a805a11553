/*
 * Audio and haptic flags stored as ints, where 1 means on; music starts off, sound and haptics on.
 */
namespace BrickGame {
    public class SettingData {

        public int bgmOn = 0;
        public int soundOn = 1;
        public int hapticEnabled = 1;

    }
}
