/*
 * Builds small scenes of effect components and of a HierarchyDeactivator, steps the engine and
 * checks materials, transforms, spawned objects and destructions. Scenes are made inside
 * EngineHost.Build and time passes only through EngineHost.Step, so every assertion belongs to a
 * cumulative frame count. In the effects test those counts are 6, 7, 10, 25 and 55.
 */
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
	/// <summary>
	/// Casts the Component that AddComponent returns, so setup can configure the new component in
	/// one expression.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	/// <summary>
	/// Treats mesh vertices 2i and 2i+1 as a pair and returns their midpoint as tail point i; for i
	/// = 3 that averages vertices 6 and 7.
	/// </summary>
	static Vector3 TailPoint(GameObject go, int i)
	{
		Vector3[] v = ((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh.vertices;
		return (v[i * 2] + v[i * 2 + 1]) * 0.5f;
	}

	[Fact]
	public void J29_Effects_SpriteSheetParticlesBubblesTailShockwave()
	{
		// Starts from -1, Unity's 'no limit' value, so the later expectation of 60 can only come
		// from the FPSLimitter on the camera.
		Application.targetFrameRate = -1;
		AnimatedTexture anim = null; BasicParticle part = null, far = null; Shockwave wave = null; Rigidbody body = null;
		GameObject tail = null;
		Texture tex = Scenes.Tex("spark", 8, 8);
		EngineHost.Build(() =>
		{
			Scenes.MainCamera(new Vector3(0f, 0f, -10f), 5f).AddComponent(typeof(FPSLimitter));
			anim = Add<AnimatedTexture>(Scenes.Box("Anim", Vector3.zero, Vector3.one, null));
			// A 4 by 4 sheet gives each frame a quarter of the texture in each direction, hence
			// the expected scale (0.25, 0.25) and offsets that are multiples of 0.25.
			anim.uvAnimationTileX = 4; anim.uvAnimationTileY = 4;
			part = Add<BasicParticle>(Scenes.Box("Particle", Vector3.zero, Vector3.one, null));
			part.textures = new[] { tex };
			part.minDuration = part.maxDuration = 1f;
			part.minScale = part.maxScale = 0.5f;
			part.growOverTime = true; part.growKoef = 3f;
			// Placed 40 units from the camera at x 0 with no textures; with
			// SetUpdateAtAnyCost(false) below, it is expected destroyed within six frames.
			far = Add<BasicParticle>(Scenes.Box("Far", new Vector3(40f, 0f, 0f), Vector3.one, null));
			far.textures = new Texture[0];
			BubblesGenerator gen = Add<BubblesGenerator>(Scenes.Obj("Bubbles", new Vector3(2f, 0f, 0f), null));
			gen.objectsPerSecond = 50f; gen.numObjectsToGenerate = 3; gen.generatorSize = 2f;
			// The minimum exceeds the maximum; the checks below only require each bubble's delay
			// to lie between 0.3 and 0.5.
			gen.bubbleLifetimeMin = 0.5f; gen.bubbleLifetimeMax = 0.3f;
			gen.bubble = Scenes.Prefab("Bubble");
			tail = Scenes.Obj("Tail", Vector3.zero, null);
			Tail t = Add<Tail>(tail);
			t.waveSpeed = 10f; t.wavePhaseShift = 0.2f;
			wave = Add<Shockwave>(Scenes.Box("Wave", Vector3.zero, Vector3.one, null));
			body = Add<Rigidbody>(Scenes.Obj("Body", new Vector3(0f, 9f, 0f), null));
			body.centerOfMass = Vector3.one;
			body.gameObject.AddComponent(typeof(AlignCenterOfMassToPivot));
		});
		far.SetUpdateAtAnyCost(false);
		EngineHost.Step(6);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(new Vector2(0.25f, 0.75f), anim.renderer.material.mainTextureOffset);
		Assert.Equal(new Vector2(0.25f, 0.25f), anim.renderer.material.mainTextureScale);
		// Uses == null because a destroyed engine object remains a live C# reference that the
		// engine's overloaded == reports as null.
		Assert.True(far == null);
		Assert.Equal(Vector3.zero, body.centerOfMass);
		Assert.Same(tex, part.renderer.material.mainTexture);
		// Expects tail point 3 at y = −0.2 − 0.15·3 = −0.65, to three decimals.
		Assert.Equal(-0.2f - 0.15f * 3, TailPoint(tail, 3).y, 3);
		float x0 = TailPoint(tail, 0).x;
		Assert.InRange(Mathf.Abs(x0), 0f, 0.3f);
		EngineHost.Step(1);
		// One frame later point 1 must hold the x that point 0 had, and point 0 must have moved
		// on, so the sideways wave travels one point per frame.
		Assert.Equal(x0, TailPoint(tail, 1).x, 3);
		Assert.NotEqual(x0, TailPoint(tail, 0).x);
		EngineHost.Step(3);
		// Ten frames have run (6 + 1 + 3), so the expected scale is 5.5·(1 − 0.95^10) ≈ 5.5·0.401
		// ≈ 2.21, and the next line expects alpha 1 − 2.21/5 ≈ 0.56.
		Assert.Equal(5.5f * (1f - Mathf.Pow(0.95f, 10f)), wave.transform.localScale.x, 3);
		Assert.Equal(1f - wave.transform.localScale.x / 5f, wave.renderer.material.color.a, 3);
		Object[] bubbles = Object.FindObjectsOfType(typeof(DelayedDestroy));
		// numObjectsToGenerate 3 must yield exactly three bubbles, each with a DelayedDestroy, and
		// the generator object must be gone.
		Assert.Equal(3, bubbles.Length);
		Assert.Null(GameObject.Find("Bubbles"));
		foreach (DelayedDestroy d in bubbles)
		{
			Assert.InRange(d.delay, 0.3f, 0.5f);
			// generatorSize 2 is checked as a spread of at most 1 unit around the generator at (2,
			// 0, 0).
			Assert.InRange((d.transform.position - new Vector3(2f, 0f, 0f)).magnitude, 0f, 1f);
		}
		EngineHost.Step(15);
		// At frame 25 the particle (duration 1, growKoef 3) is expected half faded and grown from
		// 0.5 to about 1.
		Assert.Equal(0.5f, part.renderer.material.color.a, 1);
		Assert.Equal(1f, part.transform.localScale.x, 1);
		EngineHost.Step(30);
		// By frame 55 the particle, the shockwave and all bubbles, whose delays are at most 0.5,
		// are expected destroyed.
		Assert.True(part == null && wave == null);
		Assert.Empty(Object.FindObjectsOfType(typeof(DelayedDestroy)));
		// The sheet keeps cycling: the offset moves from (0.25, 0.75) at frame 6 to (0.75, 0.25)
		// at frame 55.
		Assert.Equal(new Vector2(0.75f, 0.25f), anim.renderer.material.mainTextureOffset);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void J30_HierarchyDeactivator_OffWhenUnseenOnWhenSeen()
	{
		GameObject cam = null, a = null, b = null, c = null;
		DelayedDestroy off = null;
		EngineHost.Build(() =>
		{
			cam = Scenes.MainCamera(new Vector3(0f, 0f, -10f), 5f);
			GameObject root = Scenes.Obj("Root", new Vector3(20f, 0f, 0f), null);
			HierarchyDeactivator hd = Add<HierarchyDeactivator>(root);
			hd.deactivationDelay = 0.5f;
			hd.additionalPoints = new[] { new Vector2(-12f, 0f) };
			a = Scenes.Box("A", new Vector3(20f, 0f, 0f), Vector3.one, root.transform);
			Add<Rigidbody>(a);
			// A delay of 100 keeps this DelayedDestroy from firing, so it only serves as a
			// behaviour whose enabled flag is watched.
			Add<DelayedDestroy>(a).delay = 100f;
			b = Scenes.Obj("B", new Vector3(20f, 2f, 0f), root.transform);
			c = Scenes.Box("C", new Vector3(21f, 0f, 0f), Vector3.one, root.transform);
			// C starts kinematic with a disabled component, so the end of the run checks that
			// reactivation restores starting states rather than forcing everything on.
			Add<Rigidbody>(c).isKinematic = true;
			off = Add<DelayedDestroy>(c);
			off.enabled = false;
		});
		DelayedDestroy mb = (DelayedDestroy)a.GetComponent(typeof(DelayedDestroy));
		// With the camera where it was built, the hierarchy is still expected active after 40
		// frames.
		EngineHost.Step(40);
		Assert.True(mb.enabled && b.activeSelf);
		cam.transform.position = new Vector3(-20f, 0f, -10f);
		// Twenty frames after the camera moves away nothing has changed yet under the 0.5
		// deactivationDelay; ten more are expected to switch it off.
		EngineHost.Step(20);
		Assert.True(mb.enabled && b.activeSelf);
		EngineHost.Step(10);
		// Off means: behaviours disabled, child B deactivated, colliders disabled and bodies
		// kinematic, while A itself stays active.
		Assert.False(mb.enabled || b.activeSelf || a.collider.enabled);
		Assert.True(a.rigidbody.isKinematic && c.rigidbody.isKinematic && a.activeSelf);
		cam.transform.position = new Vector3(20f, 0f, -10f);
		// One frame back in view restores A's collider, behaviour and dynamic body and reactivates
		// B, while C, kinematic from the start, stays kinematic and its disabled component stays
		// disabled.
		EngineHost.Step(1);
		Assert.True(mb.enabled && b.activeSelf && a.collider.enabled);
		Assert.False(a.rigidbody.isKinematic);
		Assert.True(c.rigidbody.isKinematic);
		Assert.False(off.enabled);
	}
}
