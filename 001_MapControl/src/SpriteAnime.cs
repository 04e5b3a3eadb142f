/*
 * Cycles a SpriteRenderer through a list of sprites at a fixed interval and shows the Default
 * sprite whenever it is stopped. Update adds up frame time and calls ChangeFrame, which moves the
 * index forward. Stop resets the index, the timer and the sprite, and Play is Stop followed by
 * setting the playing flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAnime : MonoBehaviour {
    public List<Sprite> sprites = new List<Sprite>();

    public Sprite Default;

    public float FrameTime = 0.1f;

    public SpriteRenderer spriteRenderer;
    public bool IsPlaying { get; private set; }

    public bool IsLoop = true;
    public bool PlayOnAwake = true;
    private int nowFrame = 0;
    private float nowFrameTime = 0.0f;

    // Use this for initialization
    void Start () {
        spriteRenderer.sprite = Default;
        if (PlayOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        Stop();
        IsPlaying = true;
    }

    // Update is called once per frame
    void Update () {
        //再生中ではない場合、更新しない
        if (!IsPlaying 
            || sprites == null
            || sprites.Count == 0 )
        {
            return;
        }
		//フレーム時間が経過したら、画像を切り替え
		if (nowFrameTime<FrameTime) { 
			// Any time past FrameTime is dropped, because ChangeFrame sets the timer back to zero.
			nowFrameTime+=Time.deltaTime;
			if (nowFrameTime>=FrameTime) { 
				ChangeFrame();
			}
		}
	}

    //フレームを切り替え
    private void ChangeFrame()
    {
        //再生時間を戻す
        nowFrameTime = 0.0f;

        //次のフレームに移行
        nowFrame++;
        //最後のフレームに来たら停止
        if (nowFrame >= sprites.Count)
        {
            // With three sprites, playback shows Default, then sprites[1] and sprites[2], and then
            // Stop returns it to Default.
            Stop();
        }
        else
        {
            spriteRenderer.sprite = sprites[nowFrame];
        }
        //ループするなら、アニメを再生
        if (IsLoop && !IsPlaying)
        {
            // Looping restarts through Play, which resets to Default and frame 0 again before the
            // next interval.
            Play();
        }
    }

    //停止
    public void Stop()
    {
        //停止フラグを立てる
        IsPlaying = false;
        spriteRenderer.sprite = Default;

        //０フレーム目にしておく
        nowFrame = 0;
        nowFrameTime = 0.0f;
    }
}
