using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animation on this object's Image: SpriteFrames shown one after another, FPS a second.
/// Play goes on from the frame shown, Rewind starts again from the first frame, Stop ends the run
/// and goes back to the first frame. FramEvent hears each frame as it is shown (its index), and
/// OnAnimFinish the end of a run that does not Loop. With AutoPlay the run starts by itself.
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour
{
    public List<Sprite> SpriteFrames = new List<Sprite>();
    public float FPS = 30;
    public bool AutoPlay = true;
    public bool Loop = false;

    public Action OnAnimFinish;
    public Action<int> FramEvent;

    private Image imageSource;
    private int curFrame;
    private float delta;

    public bool IsPlaying { get; private set; }

    void Awake()
    {
        imageSource = GetComponent<Image>();
    }

    void Start()
    {
        if (AutoPlay)
        {
            Play();
        }
    }

    public void Play()
    {
        IsPlaying = true;
        SetFrame(curFrame);
    }

    public void Rewind()
    {
        curFrame = 0;
        delta = 0;
        Play();
    }

    public void Stop()
    {
        IsPlaying = false;
        curFrame = 0;
        delta = 0;
    }

    void Update()
    {
        if (!IsPlaying)
        {
            return;
        }
        delta += Time.deltaTime;
        while (IsPlaying && delta >= 1 / FPS)
        {
            delta -= 1 / FPS;
            if (curFrame + 1 < SpriteFrames.Count)
            {
                SetFrame(curFrame + 1);
            }
            else if (Loop && SpriteFrames.Count > 0)
            {
                SetFrame(0);
            }
            else
            {
                // The last frame stays on screen; the next Play starts from the first.
                Stop();
                if (OnAnimFinish != null)
                {
                    OnAnimFinish();
                }
            }
        }
    }

    private void SetFrame(int frame)
    {
        curFrame = frame;
        if (frame >= SpriteFrames.Count)
        {
            return;
        }
        imageSource.sprite = SpriteFrames[frame];
        if (FramEvent != null)
        {
            FramEvent(frame);
        }
    }
}
