/*
 * Names a list of sprite frames with play settings; GetFrameIndex maps elapsed time to a frame of
 * baseSpeedMS milliseconds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MobAnimation {
    public string name;
    public List<Sprite> frames;
    public bool loop;
    public bool stay_indefinitely;
    public bool draw_weapon;
    public float baseSpeedMS = 125;

    public int GetFrameIndex(float seconds) {
        // E.g. 0.3 seconds at 125 ms per frame gives 2.4, floored to frame 2.
        seconds *= 1000;
        seconds /= baseSpeedMS;
        int frame = Mathf.FloorToInt(seconds);

        if (frame >= frames.Count) {
            // Past the end, looping wraps around (4 frames, index 6 gives 2); otherwise it returns
            // -1.
            if (loop && frames.Count > 0) {
                while (frame >= frames.Count) {
                    frame -= frames.Count;
                }
                return frame;
            }
            return -1;
        }

        return frame;
    }
}
