/*
 * Each test rebuilds the scene with Program.Build and plays frames with Program.Run lines, the
 * same syntax the console host reads. It then checks objects found by name or tag, the weapons'
 * static ammo counters, the last frame's GUI calls and the names in Engine.sounds. Frame counts
 * assume the default step of 1/60 s, so 60 frames are one second unless a line sets dt. Nothing
 * here calls Program.Status, so Engine.sounds keeps growing within a test unless it is cleared by
 * hand.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is global, as Unity is: each test builds a fresh scene, one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// The templates are prefabs, so only copies made during play are counted.
	/// </summary>
	static GameObject[] Bullets () { return GameObject.FindGameObjectsWithTag ("bullets"); }
	static GameObject[] Enemies () { return GameObject.FindGameObjectsWithTag ("enemy"); }
	static Transform Part (string name) { return GameObject.Find (name).transform; }
	/// <summary>
	/// Engine.Frame clears the calls each frame, so this sees only the last frame's drawing.
	/// </summary>
	static Rect[] Drawn (string what) { return GUI.calls.Where (c => c.what == what).Select (c => c.where).ToArray (); }

	[Fact]
	public void WeaponChoiceShowsFiresAndCountsOnlyTheChosenGun () {
		Program.Build (2, false, false);
		// Separate lines make each button a fresh click; with weapon 2 only the AKs74u spends a
		// round.
		Program.Run ("1 Mouse1");
		Program.Run ("1 Mouse0");
		Assert.True (GameObject.Find ("AKs74uBody").renderer.enabled);
		Assert.False (GameObject.Find ("glockSliderRight").renderer.enabled);
		Assert.Equal (10, GlockControl.currentRightAmmo);
		Assert.Equal (29, AKs74uControl.currentAmmo);
		var rounds = Drawn ("ammo");
		Assert.Equal (29, rounds.Length);
		// The row ends at 0.8 × 800 = 640, so with 29 rounds the first is expected at 640 − 29 ×
		// 4.5 = 509.5.
		Assert.Equal (0.8f * Screen.width, rounds[0].x + 29 * 4.5f, 2);
		Assert.Empty (Drawn ("crosshairSmall"));
	}

	[Fact]
	public void AKs74uFiresAtGunLagPaceWhileAmmoLastsAndRReloads () {
		Program.Build (2, false, false);
		// The Glock's own hand settling is held off, so only the AKs74u brings the right hand back.
		GameObject.Find ("AmyRigidBody").GetComponent<GlockControl> ().handSpeed = 0;
		Program.Run ("1 Mouse0");
		Assert.Equal (29, AKs74uControl.currentAmmo);
		Assert.Single (Bullets ());
		Assert.True (GameObject.Find ("AKs74uMuzzle").GetComponent<ParticleSystem> ().isPlaying);
		Assert.Equal (new[] { "AKs74uShot" }, Engine.sounds);
		Assert.True (Part ("AKs74uSlider").localPosition.z < -0.05f);
		// The recoil of handBack 5, a sixth of it settled back in the same frame.
		Assert.Equal (355.8f, Part ("handRight").localEulerAngles.y, 1);
		// At gunLag 0.1, 59 frames (about 0.98 s) give nine or ten more shots, depending on how
		// frames fall against the lag, hence 20 or 21.
		Program.Run ("59 Mouse0");
		Assert.InRange (AKs74uControl.currentAmmo, 20, 21);
		Program.Run ("300 Mouse0");
		Assert.Equal (0, AKs74uControl.currentAmmo);
		// Cleared by hand so that only the empty-magazine frames' sounds are checked.
		Engine.sounds.Clear ();
		// 150 frames outlast the bullets' 2 s life, so every earlier bullet is gone.
		Program.Run ("150 Mouse0");
		Assert.Empty (Bullets ());
		Assert.Equal (0, Part ("handRight").localRotation.y, 3);
		Assert.Empty (Engine.sounds);
		Program.Run ("1 R");
		Assert.Equal (30, AKs74uControl.currentAmmo);
		Assert.Equal (new[] { "AKs74uReload" }, Engine.sounds);
	}

	[Fact]
	public void GlockFiresOncePerClickTheLeftGunOnlyWithDualWieldAndSettlesBack () {
		Program.Build (1, false, false);
		Program.Run ("1 Mouse0");
		Assert.False (GameObject.Find ("glockSliderLeft").renderer.enabled);
		Assert.Empty (Bullets ());
		Program.Build (1, true, false);
		// Holding Mouse1 for 30 frames fires the right gun only once.
		Program.Run ("30 Mouse1");
		Program.Run ("1 Mouse0");
		// The idle line releases the button, so the next Mouse0 line is a new press; 7 frames also
		// exceed gunLag 0.1, which is 6 frames.
		Program.Run ("7");
		Program.Run ("1 Mouse0");
		Assert.Equal (9, GlockControl.currentRightAmmo);
		Assert.Equal (8, GlockControl.currentLeftAmmo);
		Assert.Equal (3, Bullets ().Length);
		Assert.True (Part ("glockSliderLeft").localPosition.z < -0.03f);
		Assert.InRange (Part ("handLeft").localEulerAngles.y, 8, 12);
		Program.Run ("60");
		Assert.InRange (Part ("glockSliderLeft").localPosition.z, -0.001f, 0);
		Assert.InRange (Part ("handLeft").localEulerAngles.y, 0, 0.1f);
		Program.Run ("1 R");
		Assert.Equal (10, GlockControl.currentRightAmmo);
		Assert.Equal (10, GlockControl.currentLeftAmmo);
	}

	[Fact]
	public void BulletLeavesTheMuzzleWithSpreadFliesAtItsSpeedAndGoesAfterItsLife () {
		Program.Build (1, false, false);
		GameObject.Find ("spawner").GetComponent<enemySpawn> ().enemyMax = 0;
		var muzzle = Part ("glockMuzzleRight").position;
		Program.Run ("1 Mouse1");
		var bullet = Bullets ().Single ().transform;
		Assert.Equal (0, Vector3.Distance (muzzle, bullet.position), 4);
		Program.Run ("1");
		// One frame at 12 units a second is 12 / 60 = 0.2.
		Assert.Equal (0.2f, Vector3.Distance (muzzle, bullet.position), 4);
		// The player faces +z at the start, so the angle from +z is the spread in degrees.
		var spread = Math.Acos (bullet.forward.z) * 180 / Math.PI;
		Assert.InRange (spread, 1e-4, Math.Sqrt (2));
		// After 112 frames (about 1.87 s) the 2 s life has not run out; 20 more frames pass it.
		Program.Run ("110");
		Assert.Single (Bullets ());
		Program.Run ("20");
		Assert.Empty (Bullets ());
	}

	[Fact]
	public void HudDrawsARowPerGunAndCrosshairsAtTheMarkersAndMTogglesTheCursorOncePerPress () {
		Program.Build (1, true, false);
		Program.Run ("1");
		var rounds = Drawn ("ammo");
		var right = rounds.Where (r => r.x > 400).ToArray ();
		var left = rounds.Where (r => r.x < 400).ToArray ();
		Assert.Equal (10, right.Length);
		Assert.Equal (10, left.Length);
		Assert.Equal (0.8f * Screen.width, right[0].x + 10 * 4.5f, 2);
		// The left row ends at 0.2 × 800 = 160, so its first round is expected at 160 − 45 = 115,
		// and the right one's at 595.
		Assert.Equal (0.2f * Screen.width, left[0].x + 10 * 4.5f, 2);
		var small = Drawn ("crosshairSmall");
		var big = Drawn ("crosshairBig");
		Assert.Equal (2, small.Length);
		Assert.Equal (2, big.Length);
		// The right gun's markers project right of the centre, the left one's left of it, below the camera.
		Assert.True (small[0].x + 12 < 400 && small[1].x + 12 > 400 && small[1].y + 12 > 300);
		Assert.True (big[0].x + 24 < 400 && big[1].x + 24 > 400 && big[1].width == 48);
		Assert.True (Screen.lockCursor);
		// Held for 30 frames, M toggles only once; the idle line after it lets the next press
		// count.
		Program.Run ("30 M");
		Assert.False (Screen.lockCursor);
		Program.Run ("1");
		Program.Run ("1 M");
		Assert.True (Screen.lockCursor);
	}

	[Fact]
	public void FpsCounterShowsTheAverageFrameRateAtTheTopRight () {
		Program.Build (1, false, false);
		// 1 / 0.03333 ≈ 30.003, shown as 30.00; the label sits at x 800 − 100 = 700.
		Program.Run ("60 dt=0.03333");
		var label = GUI.calls.Single (c => c.where.x == Screen.width - 100 && c.where.y == 0);
		Assert.Equal ("30.00", label.what);
	}

	[Fact]
	public void TitleStaysOpaqueUntilFadeOutStartThenFadesToZeroAndEscapeQuits () {
		Program.Build (1, false, false);
		// 110 frames are about 1.83 s, before fadeOutStart 2; the next check comes at about 2.83
		// s.
		Program.Run ("110");
		var overlay = GUI.calls.Single (c => c.what == "title");
		Assert.Equal (new Rect (0, 0, Screen.width, Screen.height), overlay.where);
		Assert.Equal (1, overlay.alpha);
		Program.Run ("60");
		Assert.InRange (GUI.calls.Single (c => c.what == "title").alpha, 0.55f, 0.62f);
		Program.Run ("180");
		Assert.Equal (0, GUI.calls.Single (c => c.what == "title").alpha);
		Assert.False (Application.quitRequested);
		Program.Run ("5 Escape");
		Assert.True (Application.quitRequested);
		// 110 + 60 + 180 = 350 frames, plus the one Escape frame, which quits and ends the line.
		Assert.Equal (351, Program.frame);
	}

	[Fact]
	public void CameraFollowsTheHeadAndTurnsSmoothlyToItsPitchAndYawWithoutRoll () {
		Program.Build (1, false, false);
		Program.Run ("20 W Mouse_X=2 Mouse_Y=1");
		var camera = Part ("camera");
		var head = Part ("head");
		Assert.True (Vector3.Distance (camera.position, head.position) < 0.1f);
		Assert.InRange (camera.eulerAngles.y, 10, head.eulerAngles.y - 10);
		Program.Run ("120");
		Assert.True (Vector3.Distance (camera.position, head.position) < 0.01f);
		Assert.Equal (head.eulerAngles.y, camera.eulerAngles.y, 1);
		// 340 is a pitch of −20 degrees, since eulerAngles gives values from 0 to 360.
		Assert.Equal (340, camera.eulerAngles.x, 1);
		Assert.Equal (0, (camera.rotation * new Vector3 (1, 0, 0)).y, 3);
	}

	[Fact]
	public void KeysMoveThePlayerRelativeToItsFacingWithFootstepsAndTheMouseTurnsIt () {
		Program.Build (1, false, false);
		var footsteps = GameObject.Find ("footsteps").audio;
		Program.Run ("60 W");
		Assert.True (Program.player.position.z > 1.5f);
		Assert.Equal (0, Program.player.position.x, 3);
		Assert.True (footsteps.isPlaying);
		Program.Run ("120");
		Assert.False (footsteps.isPlaying);
		// 45 frames of Mouse X at 1 give 90 degrees, which is 2 a frame.
		Program.Run ("45 Mouse_X=1");
		Assert.Equal (90, Program.rotator.eulerAngles.y, 1);
		var start = Program.player.position;
		// Facing +x after the turn, W moves along +x and A along +z, in equal parts.
		Program.Run ("60 W A");
		var moved = Program.player.position - start;
		Assert.True (moved.x > 1 && moved.z > 1 && Math.Abs (moved.x - moved.z) < 0.1f);
		Program.Run ("120 S D");
		moved = Program.player.position - start;
		Assert.True (moved.x < 0 && moved.z < 0);
	}

	[Fact]
	public void KinectBodyTurnTurnsThePlayerPastTheDeadZoneWristsAimAndLoweredArmsReload () {
		Program.Build (1, true, true);
		Program.Run ("30 Body_Yaw=40");
		var yaw = Program.rotator.eulerAngles.y;
		Assert.InRange (yaw, 50, 60);
		Program.Run ("30 Body_Yaw=5");
		Assert.InRange (Program.rotator.eulerAngles.y - yaw, 0, 2.1f);
		Program.Run ("10 Body_Yaw=-40");
		Assert.InRange (Program.rotator.eulerAngles.y - yaw, -20, -15);
		// Arm pitch 30 sets the shoulders to x 120, and the wrist must point along the 0.7-long
		// arm from the clavicle; both buttons on one line fire both guns.
		Program.Run ("1 Mouse0 Mouse1 Arm_Pitch=30");
		var arm = Part ("wristRight").position - Part ("clavicleRight").position;
		Assert.Equal (0, Vector3.Distance (Part ("wristRight").forward * 0.7f, arm), 3);
		Assert.Equal (9, GlockControl.currentRightAmmo);
		Assert.Equal (9, GlockControl.currentLeftAmmo);
		// At 90 the shoulders reach x 180, arms straight down, which reloads both guns.
		Program.Run ("2 Arm_Pitch=90");
		Assert.Equal (10, GlockControl.currentRightAmmo);
		Assert.Equal (10, GlockControl.currentLeftAmmo);
	}

	[Fact]
	public void SpawnerAddsAnEnemyAtASpawnPointEachSpawnTimeWhileFewerThanEnemyMaxLive () {
		Program.Build (1, false, false);
		Program.Run ("1");
		var first = Enemies ().Single ().transform.position;
		Assert.Contains (GameObject.FindGameObjectsWithTag ("spawn"), s => Vector3.Distance (s.transform.position, first) < 1e-4f);
		// 171 frames are about 2.85 s, short of spawnTime 3; 191 frames, about 3.18 s, pass it.
		Program.Run ("170");
		Assert.Single (Enemies ());
		Program.Run ("20");
		Assert.Equal (2, Enemies ().Length);
		Program.Run ("1000");
		Assert.Equal (3, Enemies ().Length);
		// Destroy with no delay takes effect at the end of the next frame; two frames later the
		// count is back to 3.
		UnityEngine.Object.Destroy (Enemies ()[0]);
		Program.Run ("2");
		Assert.Equal (3, Enemies ().Length);
	}

	/// <summary>
	/// One frame lets the spawner make the first enemy, which is then placed straight ahead of the
	/// player's start at (0, 1, 0).
	/// </summary>
	static fleshbeastAIwithattack Beast (float z) {
		Program.Run ("1");
		var beast = Enemies ().Single ().GetComponent<fleshbeastAIwithattack> ();
		beast.transform.position = new Vector3 (0, 1, z);
		return beast;
	}

	[Fact]
	public void FleshbeastTurnsAndWalksToThePlayerAndAttacksWithin2 () {
		Program.Build (1, false, false);
		var beast = Beast (10);
		Program.Run ("30");
		Assert.Equal ("Walk", beast.enemy_alive.animation.clip);
		// 30 frames are 0.5 s, and the beast is expected about 1 closer, near z 9.
		Assert.InRange (beast.transform.position.z, 8.9f, 9.1f);
		Assert.True (beast.enemy_alive.forward.z < -0.9f);
		Program.Run ("230");
		Assert.Equal ("Attack", beast.enemy_alive.animation.clip);
		Assert.False (beast.vomit.isPlaying);
		Program.Run ("50");
		Assert.True (beast.vomit.isPlaying);
	}

	[Fact]
	public void FleshbeastTakesTenHealthAHitAndDiesOnTheEleventhLeavingADeadBody () {
		Program.Build (1, false, false);
		var beast = Beast (12);
		// Each shot is a Mouse1 click followed by 7 idle frames that release the button; the
		// eleventh needs the R line first, since a clip holds 10.
		for (var shot = 0; shot < 11; shot++) {
			if(shot == 10) Program.Run ("1 R");
			Program.Run ("1 Mouse1");
			Program.Run ("7");
		}
		Program.Run ("25");
		Assert.Equal (0, beast.health);
		Assert.Single (Enemies ());
		Assert.Single (Bullets ());
		Assert.Contains (Engine.scene, g => g.name == "blood");
		Program.Run ("10");
		Assert.Empty (Enemies ());
		Assert.Empty (Bullets ());
		Assert.Single (Engine.scene, g => g.name == "deadBody");
	}

	[Fact]
	public void DeadBodyBecomesAFlatSplatAfter2Point5SecondsThatLasts5 () {
		Program.Build (1, false, false);
		Beast (12).health = -1;
		Program.Run ("1");
		// 141 frames after the death are about 2.35 s, short of 2.5; 161 frames are about 2.68 s.
		Program.Run ("140");
		Assert.Single (Engine.scene, g => g.name == "deadBody");
		Program.Run ("20");
		Assert.DoesNotContain (Engine.scene, g => g.name == "deadBody");
		var splat = Engine.scene.Single (g => g.name == "splat").transform;
		Assert.Equal (1, splat.forward.y, 3);
		// The next 270 and 40 frames fall on either side of the splat's 5 s life.
		Program.Run ("270");
		Assert.Contains (Engine.scene, g => g.name == "splat");
		Program.Run ("40");
		Assert.DoesNotContain (Engine.scene, g => g.name == "splat");
	}
}
