/*
 * Checks shared services: AudioManager playing, looping and fading sounds and reusing their
 * sources, the bullet and filler pools, the barrel's periodic push and the vignette post-process.
 * Results are read from flags and counters of the engine stub, such as AudioSource.isPlaying and
 * Graphics.blitCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SystemTests
{
    [Fact]
    public void SoundsPlayByNameLoopAndStopWithAFade()
    {
        Game.Start();
        AudioManager audio = AudioManager.Instance;
        Assert.False(audio.Play(AudioManager.DIE).audioSource.loop);
        Assert.NotNull(Game.Playing(AudioManager.DIE));
        AudioInstance loop = audio.PlayLooping(AudioManager.REPAIR);
        Assert.True(loop.audioSource.loop);
        audio.StopAudioInstance(loop);
        // A sound played during the fade must get a different instance, not the fading one.
        Assert.NotSame(loop, audio.Play(AudioManager.DIE));
        Game.Run(0.1f);
        // 0.1 s into the stop the volume is partway down, and by 0.25 s the source has stopped.
        Assert.InRange(loop.audioSource.volume, 0.1f, 0.9f);
        Game.Run(0.15f);
        Assert.False(loop.audioSource.isPlaying);
        // A stopped source is handed out again.
        Assert.Same(loop, audio.PlayLooping(AudioManager.REPAIR));
    }

    [Fact]
    public void PoolsPrefillGrowWhenEmptyAndTakeObjectsBack()
    {
        Game.Start();
        Check(BulletPool.Instance, BulletPool.Instance.GetObject, BulletPool.Instance.ReleaseObject, 5);
        Check(FillersPool.Instance, FillersPool.Instance.GetObject, FillersPool.Instance.ReleaseObject, 4);

        static void Check(MonoBehaviour pool, Func<GameObject> get, Action<GameObject> release, int size)
        {
            // objs is the pool's private free list. Taking size + 1 objects, one more than it
            // holds, forces the pool to create one, and each object handed out must be distinct.
            List<GameObject> free = (List<GameObject>)Game.Field(pool, "objs");
            Assert.Equal(size, free.Count);
            HashSet<GameObject> taken = new HashSet<GameObject>();
            for (int i = 0; i <= size; i++)
            {
                Assert.True(taken.Add(get()));
            }
            Assert.Empty(free);
            Assert.All(taken, o => Assert.True(o.activeSelf));
            foreach (GameObject taking in taken)
            {
                release(taking);
                Assert.False(taking.activeSelf);
            }
            // Every object returns to the free list, which then holds size + 1.
            Assert.Equal(size + 1, free.Count);
        }
    }

    [Fact]
    public void BarrelIsPushedEveryTwoSeconds()
    {
        Game.Start();
        Rigidbody barrel = Game.Get<Rigidbody>("Barrel");
        Vector3 first = barrel.velocity;
        // The first push has magnitude 1 and holds until 1.9 s, and a new one is in place by 2.1
        // s.
        Assert.Equal(1, first.magnitude, 3);
        Game.Run(1.9f);
        Assert.Equal(first, barrel.velocity);
        Game.Run(0.2f);
        Assert.NotEqual(first, barrel.velocity);
    }

    [Fact]
    public void VignetteSetsItsTexturesAndBlitsEachFrameOrTurnsOffWithoutAMaterial()
    {
        Game.Start();
        PostProcessExample post = Game.Get<PostProcessExample>("Camera");
        int blits = Graphics.blitCount;
        Game.Run(3 * EngineLoop.FRAME_TIME);
        // One blit per frame.
        Assert.Equal(blits + 3, Graphics.blitCount);
        Assert.Same(post.renderText, post.PostProcessMat.textures["_MainTex"]);
        Assert.Same(post.maskText, post.PostProcessMat.textures["_VignetteMask"]);
        Assert.Same(post.filterText, post.PostProcessMat.textures["_VignetteFilter"]);
        // A new component with no material disables itself at once, so the next frame adds only
        // the camera's blit.
        Assert.False(new GameObject().AddComponent<PostProcessExample>().enabled);
        Game.Run(0);
        Assert.Equal(blits + 4, Graphics.blitCount);
        // A material cleared after Awake passes the image through.
        post.PostProcessMat = null;
        Game.Run(0);
        // Even with no material the camera still blits once per frame.
        Assert.Equal(blits + 5, Graphics.blitCount);
    }
}
