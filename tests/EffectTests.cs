/*
 * Checks three effects: a particle hit puts out fire only on an object with ExtinguishableFire, a
 * decal goes lifeTime seconds after it starts, and FlipTriangle reverses each index triple.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The fire that particles put out, the decal and the mesh flip.
/// </summary>
public class EffectTests
{
    public EffectTests()
    {
        // xUnit builds a new instance for each test, so the engine is reset before every test.
        Engine.Reset();
    }

    [Fact]
    public void ParticlesPutOutOnlyAnExtinguishableFire()
    {
        var hose = new GameObject("Hose");
        hose.AddComponent<ParticleSystem>();
        hose.AddComponent<ParticleCollision>();
        var fire = new GameObject("Fire");
        fire.AddComponent<Collider>();
        fire.AddComponent<ExtinguishableFire>();
        ParticleSystem flames = fire.AddComponent<ParticleSystem>(), sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
        // Sparks sits under the fire, so child particle systems are expected to stop as well.
        sparks.transform.parent = fire.transform;
        var torch = new GameObject("Torch");
        torch.AddComponent<Collider>();
        ParticleSystem torchFlames = torch.AddComponent<ParticleSystem>();
        flames.Play();
        sparks.Play();
        torchFlames.Play();
        Engine.RunFrame();

        hose.SendMessage("OnParticleCollision", torch);
        Assert.True(torchFlames.isPlaying);
        hose.SendMessage("OnParticleCollision", fire);
        Assert.False(flames.isPlaying);
        Assert.False(sparks.isPlaying);
    }

    [Fact]
    public void DecalIsRemovedLifeTimeSecondsAfterItStarts()
    {
        // With a lifeTime of 1, the decal still exists at 0.98 s and is gone by 1.08 s.
        new GameObject("Decal").AddComponent<DecalDestroyer>().lifeTime = 1f;
        Engine.Run(0.98f);
        Assert.NotNull(GameObject.Find("Decal"));
        Engine.Run(0.1f);
        Assert.Null(GameObject.Find("Decal"));
    }

    [Fact]
    public void FlipReversesEachWholeTriangleAndDropsAPartialOne()
    {
        // Eight indices hold two whole triangles and two leftovers, and seven hold one leftover;
        // every case gives the same six reversed ints.
        int[] flipped = { 2, 1, 0, 5, 4, 3 };
        Assert.Equal(flipped, TriangleUtil.FlipTriangle(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }));
        Assert.Equal(flipped, TriangleUtil.FlipTriangle(new ushort[] { 0, 1, 2, 3, 4, 5, 6 }));
        Assert.Equal(flipped, TriangleUtil.FlipTriangle(new uint[] { 0, 1, 2, 3, 4, 5 }));
        Assert.Equal(flipped, TriangleUtil.FlipTriangle(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }));
    }
}
