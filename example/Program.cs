// The host's part, which the Unity editor and player do for the game: builds the scene with its inspector values
// (blank placeholder textures), feeds the input script, runs the frames and prints what the game shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The static state here is shared with the tests: Build makes a fresh scene and resets frame, Run
/// plays the frames of one script line, and Status reads the result.
/// </summary>
public static class Program {
	/// <summary>
	/// Counts the frames played since the last Build, one per Engine.Frame call, so a quit also
	/// stops the count.
	/// </summary>
	public static int frame;
	public static Transform player;
	public static Transform rotator;
	/// <summary>
	/// Kept from Build so that Status can report the footsteps sound without a lookup.
	/// </summary>
	static AudioSource footsteps;

	public static void Main (string[] args) {
		int weapon = 1;
		bool dualWield = false, useKinect = false;
		var script = Console.In;
		// --weapon consumes the argument after it, which int.Parse must read as a number; any
		// argument that is not one of the three flags is opened as the script, the last such one
		// winning, and with none the script is read from standard input.
		for (var i = 0; i < args.Length; i++) {
			if(args[i] == "--weapon") weapon = int.Parse (args[++i]);
			else if(args[i] == "--dual") dualWield = true;
			else if(args[i] == "--kinect") useKinect = true;
			else script = File.OpenText (args[i]);
		}
		Build (weapon, dualWield, useKinect);
		// Reading ends at the script's end or once a frame has called Application.Quit, so lines
		// after an Escape are never read.
		for (var line = script.ReadLine (); line != null && !Application.quitRequested; line = script.ReadLine ()) {
			// Blank lines and lines starting with # run no frames and print nothing.
			if(line.Trim () == "" || line.StartsWith ("#")) continue;
			Run (line);
			Console.WriteLine (Status ());
			// Calls in a row (the same picture at the same height, left to right) are printed as one line.
			for (int i = 0, n; i < GUI.calls.Count; i += n) {
				var first = GUI.calls[i];
				// A group grows while the next call has the same name, the same y and a larger x
				// than the call before it: ammo drawn at y 550 with x 595, 599.5 and 604 gives n
				// 3, and a fourth at x 590 starts a new group.
				for (n = 1; i + n < GUI.calls.Count && GUI.calls[i + n].what == first.what && GUI.calls[i + n].where.y == first.where.y && GUI.calls[i + n].where.x > GUI.calls[i + n - 1].where.x; n++) ;
				// For that example the line reads "ammo x3", the first rect, then "to x 604.0";
				// only the first call's rect and alpha are printed.
				var row = n > 1 ? " x" + n + " " + first.where + " to x " + GUI.calls[i + n - 1].where.x.ToString ("f1") : " " + first.where;
				Console.WriteLine ("  " + first.what + row + " alpha " + first.alpha.ToString ("f2"));
			}
		}
		if(Application.quitRequested) Console.WriteLine ("Application.Quit: the game stops");
	}

	// One line of the input script: "<frames> [token ...]", a token being a key or mouse button held,
	// Name=value for an axis (_ for a space) or dt=seconds.
	public static void Run (string line) {
		// The first token is the frame count and must parse as an int; RemoveEmptyEntries allows
		// several spaces between tokens.
		var tokens = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Keys and axes last only for this line's frames, so a line that holds nothing releases
		// everything; because Engine.Frame keeps the previous frame's keys, a key held on two
		// lines in a row gives GetKeyDown only on the first of them.
		Input.keys.Clear ();
		Input.axes.Clear ();
		foreach (var token in tokens.Skip (1)) {
			var pair = token.Split ('=');
			// The step stays in effect for later lines, until another dt token or a Build, whose
			// Engine.Reset sets 1/60 again.
			if(pair[0] == "dt") Time.deltaTime = float.Parse (pair[1]);
			else if(pair.Length == 2) Input.axes[pair[0].Replace ('_', ' ')] = float.Parse (pair[1]);
			else Input.keys.Add (token);
		}
		// The quit check stops a line partway: after 350 frames, "5 Escape" plays only its first
		// frame, so frame ends at 351.
		for (var n = int.Parse (tokens[0]); n > 0 && !Application.quitRequested; n--) {
			Engine.Frame ();
			frame++;
		}
	}

	/// <summary>
	/// Only live objects are read, since Build turned the templates into prefabs; clearing
	/// Engine.sounds makes each status list just the sounds since the previous one.
	/// </summary>
	public static string Status () {
		var enemies = GameObject.FindGameObjectsWithTag ("enemy").Select (e => e.GetComponent<fleshbeastAIwithattack> ())
			.Select (f => f.health + " " + f.enemy_alive.animation.clip + (f.vomit.isPlaying ? " vomit" : "") + " at " + f.transform.position);
		// Only objects made by Part carry a Renderer, so this lists the gun pieces that are shown.
		var shown = Engine.scene.Where (g => g.renderer != null && g.renderer.enabled).Select (g => g.name);
		// Two right Glock shots since the last status show as "glockShotRight x2".
		var sounds = Engine.sounds.GroupBy (s => s).Select (s => s.Key + " x" + s.Count ()).ToList ();
		Engine.sounds.Clear ();
		return "frame " + frame + ": player " + player.position + " yaw " + rotator.eulerAngles.y.ToString ("f1")
			+ " | weapon " + weaponSwitch.currentWeapon + " shown [" + string.Join (" ", shown) + "] | ammo right "
			+ GlockControl.currentRightAmmo + " left " + GlockControl.currentLeftAmmo + " AKs74u " + AKs74uControl.currentAmmo
			+ " | bullets " + GameObject.FindGameObjectsWithTag ("bullets").Length + " | enemies [" + string.Join ("; ", enemies)
			+ "] | dead bodies " + Engine.scene.Count (g => g.name == "deadBody") + " splats " + Engine.scene.Count (g => g.name == "splat")
			+ " | cursor " + (Screen.lockCursor ? "locked" : "free") + " | footsteps " + (footsteps.isPlaying ? "on" : "off") + " | sounds [" + string.Join (" ", sounds) + "]";
	}

	/// <summary>
	/// The local position is set after parenting, so x, y and z are offsets in the parent's frame;
	/// with a null parent they are world coordinates.
	/// </summary>
	static GameObject Make (string name, GameObject parent, float x, float y, float z) {
		var obj = new GameObject (name);
		obj.transform.SetParent (parent?.transform);
		obj.transform.localPosition = new Vector3 (x, y, z);
		return obj;
	}

	static GameObject Part (string name, GameObject parent, float x, float y, float z) {
		var obj = Make (name, parent, x, y, z);
		obj.AddComponent<Renderer> ();
		return obj;
	}

	static GameObject Sound (string name, GameObject parent) {
		var obj = Make (name, parent, 0, 0, 0);
		obj.AddComponent<AudioSource> ();
		return obj;
	}

	// Clavicle, shoulder, wrist and hand. The shoulder takes the pose that playerControl's Start gives it
	// without the sensor, and the wrist at the arm's end faces ahead in that pose.
	static Transform[] Arm (string side, GameObject body, float x, Vector3 pose) {
		// The clavicle sits 0.2 to the side of the body and 0.4 up, and the shoulder, at the same
		// point, carries the pose.
		var clavicle = Make ("clavicle" + side, body, x, 0.4f, 0);
		var shoulder = Make ("shoulder" + side, clavicle, 0, 0, 0);
		shoulder.transform.localEulerAngles = pose;
		// The wrist lies 0.7 along the shoulder's y axis, the length of the arm.
		var wrist = Make ("wrist" + side, shoulder, 0, 0.7f, 0);
		// Setting the world rotation stores the inverse of the shoulder's world rotation as the
		// wrist's local one, so later turns of the shoulder carry the wrist along.
		wrist.transform.rotation = Quaternion.identity;
		// Build reads the result by index: clavicle, shoulder, wrist, hand.
		return new[] { clavicle.transform, shoulder.transform, wrist.transform, Make ("hand" + side, wrist, 0, 0, 0).transform };
	}

	// Gun, grip, slider, muzzle (with its flash), shot and reload sounds, small and big crosshair markers.
	static GameObject[] Glock (string side, Transform hand) {
		// The gun rides on the hand and so follows the arm; Build reads the result by index, from
		// the gun at 0 to the big marker at 7.
		var gun = Make ("glock" + side, hand.gameObject, 0, 0, 0);
		var muzzle = Make ("glockMuzzle" + side, gun, 0, 0.03f, 0.15f);
		muzzle.AddComponent<ParticleSystem> ();
		// The markers lie 5 and 10 ahead of the gun along its z axis, and they are the points the
		// HUD projects.
		return new[] { gun, Part ("glockGrip" + side, gun, 0, -0.05f, 0), Part ("glockSlider" + side, gun, 0, 0.03f, 0), muzzle,
			Sound ("glockShot" + side, gun), Sound ("glockReload" + side, gun), Make ("crosshairSmall" + side, gun, 0, 0, 5), Make ("crosshairBig" + side, gun, 0, 0, 10) };
	}

	/// <summary>
	/// Engine.Reset empties the scene, input and clock; objects enter the scene in the order they
	/// are made here, which is the order their scripts get Start and Update within a frame.
	/// </summary>
	public static void Build (int weapon, bool dualWield, bool useKinect) {
		Engine.Reset ();
		frame = 0;
		var bullet = Make ("bullet", null, 0, 0, 0);
		bullet.tag = "bullets";
		var flight = bullet.AddComponent<BulletBehavior> ();
		// At 12 units a second and the default step of 1/60, a bullet covers 0.2 a frame; a
		// bulletLife of 2 is 120 frames at that step.
		flight.speed = 12;
		flight.bulletRandomAngle = 1;
		flight.bulletLife = 2;

		var amy = Make ("AmyRigidBody", null, 0, 1, 0);
		player = amy.transform;
		amy.AddComponent<Rigidbody> ();
		amy.AddComponent<Collider> ().radius = 1.5f;
		var body = Make ("rotator", amy, 0, 0, 0);
		rotator = body.transform;
		// The pitch rotator turns about its own z axis, so it lies across the player and the head turns back.
		var pitch = Make ("pitchRotator", body, 0, 0.6f, 0);
		pitch.transform.localEulerAngles = new Vector3 (0, -90, 0);
		var head = Make ("head", pitch, 0, 0, 0);
		head.transform.localEulerAngles = new Vector3 (0, 90, 0);
		var hip = Make ("hip", body, 0, -0.2f, 0);
		var left = Arm ("Left", body, -0.2f, new Vector3 (270f, 170.2739f, 0));
		var right = Arm ("Right", body, 0.2f, new Vector3 (90f, 14.50176f, 0));
		var control = amy.AddComponent<playerControl> ();
		control.useKinect = useKinect;
		control.kinectManager = Make ("kinectManager", null, 0, 0, 0);
		control.playerRigidBody = amy;
		// This object's AudioSource is the one that Status reports as footsteps.
		control.playerKinectCollider = Sound ("footsteps", body);
		footsteps = control.playerKinectCollider.audio;
		control.playerRotateJoint = Make ("trackedJoint", body, 0, 0, 0).transform;
		control.playerRotateLocator = Make ("locator", body, 0, 0, 0).transform;
		control.playerRotator = rotator;
		control.horizontalRotator = pitch.transform;
		control.moveCube = Make ("moveCube", null, 0, 0, 0).transform;
		control.leftClavicle = left[0];
		control.leftShoulder = left[1];
		control.leftWrist = left[2];
		control.rightClavicle = right[0];
		control.rightShoulder = right[1];
		control.rightWrist = right[2];
		control.maxRotOffset = 1;
		control.torqueFactor = 2;
		control.moveFactor = 1;
		control.forceFactor = 5;
		control.accFactor = 5;
		// Without the sensor flag no avatar is added, so the tracked joint and the shoulders keep
		// their built poses.
		if(useKinect) {
			var avatar = control.kinectManager.AddComponent<KinectAvatar> ();
			avatar.bodyJoint = control.playerRotateJoint;
			avatar.leftShoulder = left[1];
			avatar.rightShoulder = right[1];
		}

		var glocks = amy.AddComponent<GlockControl> ();
		// Both Glocks are built even when dualWield is off, each on its own arm's hand.
		var leftGlock = Glock ("Left", left[3]);
		var rightGlock = Glock ("Right", right[3]);
		glocks.dualWield = dualWield;
		glocks.maxAmmo = 10;
		glocks.gunLag = 0.1f;
		glocks.leftGun = leftGlock[0];
		glocks.rightGun = rightGlock[0];
		glocks.leftGrip = leftGlock[1];
		glocks.rightGrip = rightGlock[1];
		glocks.leftSlider = leftGlock[2];
		glocks.rightSlider = rightGlock[2];
		glocks.sliderBack = -0.05f;
		glocks.sliderSpeed = 10;
		glocks.leftHand = left[3];
		glocks.rightHand = right[3];
		glocks.handBack = 10;
		glocks.handSpeed = 10;
		glocks.muzzleLeft = leftGlock[3];
		glocks.muzzleRight = rightGlock[3];
		glocks.flashLeft = leftGlock[3].GetComponent<ParticleSystem> ();
		glocks.flashRight = rightGlock[3].GetComponent<ParticleSystem> ();
		glocks.shootLeftSound = leftGlock[4];
		glocks.shootRightSound = rightGlock[4];
		glocks.reloadLeft = leftGlock[5];
		glocks.reloadRight = rightGlock[5];
		glocks.bullet = bullet;
		glocks.hip = hip;

		var ak = amy.AddComponent<AKs74uControl> ();
		ak.maxAmmo = 30;
		ak.gunLag = 0.1f;
		// The AKs74u hangs from the right hand, so it follows the right arm.
		ak.gun = Make ("AKs74u", right[3].gameObject, 0, 0, 0);
		ak.gunBody = Part ("AKs74uBody", ak.gun, 0, 0, 0.2f);
		ak.magazine = Part ("AKs74uMagazine", ak.gun, 0, -0.1f, 0.2f);
		ak.slider = Part ("AKs74uSlider", ak.gun, 0, 0.05f, 0.2f);
		ak.sliderBack = -0.08f;
		ak.sliderSpeed = 10;
		ak.leftHand = left[3];
		ak.rightHand = right[3];
		ak.handBack = 5;
		ak.handSpeed = 10;
		ak.muzzle = Make ("AKs74uMuzzle", ak.gun, 0, 0, 0.5f);
		ak.flash = ak.muzzle.AddComponent<ParticleSystem> ();
		ak.shootSound = Sound ("AKs74uShot", ak.gun);
		ak.reloadSound = Sound ("AKs74uReload", ak.gun);
		ak.bullet = bullet;
		ak.hip = hip;
		Make ("weaponSwitch", null, 0, 0, 0).AddComponent<weaponSwitch> ().currentWeaponShow = weapon;

		var cameraObject = Make ("camera", null, 0, 1.6f, 0);
		var follow = cameraObject.AddComponent<cameraControl> ();
		follow.mainCamera = cameraObject.transform;
		follow.target = head.transform;
		follow.smooth = 5;
		var hud = Make ("HUD", null, 0, 0, 0).AddComponent<HUD> ();
		// The Camera is on the object that cameraControl moves, so the HUD projects through the
		// smoothed pose.
		hud.mainCamera = cameraObject.AddComponent<Camera> ();
		// GUI records a texture by its name, so these names are what the output prints and what
		// the tests search for.
		hud.ammo = new Texture { name = "ammo" };
		hud.crosshairSmall = new Texture { name = "crosshairSmall" };
		hud.crosshairBig = new Texture { name = "crosshairBig" };
		hud.crosshairSmallLT = leftGlock[6].transform;
		hud.crosshairBigLT = leftGlock[7].transform;
		hud.crosshairSmallRT = rightGlock[6].transform;
		hud.crosshairBigRT = rightGlock[7].transform;
		hud.bs = 0.1f;
		hud.ss = 0.02f;
		hud.Aw = 0.01f;
		hud.As = 0.005f;
		hud.smallWidth = 0.03f;
		hud.bigWidth = 0.06f;
		var overlay = Make ("title", null, 0, 0, 0).AddComponent<title> ();
		overlay.c = new Texture { name = "title" };
		overlay.fadeOutStart = 2;
		overlay.fadeSpeed = 0.5f;
		Make ("FPS_Counter", null, 0, 0, 0).AddComponent<FPS_Counter> ();

		var splat = Make ("splat", null, 0, 0, 0);
		var deadBody = Make ("deadBody", null, 0, 0, 0);
		deadBody.AddComponent<superSplat> ().b = splat;
		// Instantiate points a copy's target, rotateCube, body and vomit fields at the copy's own
		// children, while enemy_dead and bloodSplat keep pointing at the shared templates.
		var enemy = Make ("fleshbeast", null, 0, 0, 0);
		enemy.tag = "enemy";
		enemy.AddComponent<Rigidbody> ();
		enemy.AddComponent<Collider> ().radius = 1;
		var beast = enemy.AddComponent<fleshbeastAIwithattack> ();
		beast.Player_target = Make ("target", enemy, 0, 0, 0).transform;
		beast.RotateCube = Make ("rotateCube", enemy, 0, 0, 0).transform;
		beast.enemy_alive = Make ("body", enemy, 0, 0, 0).transform;
		beast.enemy_alive.gameObject.AddComponent<Animation> ();
		beast.vomit = Make ("vomit", beast.enemy_alive.gameObject, 0, 0.5f, 0.5f).AddComponent<ParticleSystem> ();
		beast.movefactor = 2;
		beast.rotatefactor = 5;
		beast.health = 100;
		beast.enemy_dead = deadBody;
		beast.impact = 1;
		beast.bloodSplat = Make ("blood", null, 0, 0, 0);
		// Prefab runs after all the wiring and before any frame, so the templates never get Main,
		// Start or Update and are not found by name or tag, though their fields still reach them.
		foreach (var prefab in new[] { bullet, splat, deadBody, enemy, beast.bloodSplat }) Engine.Prefab (prefab);
		var spawner = Make ("spawner", null, 0, 0, 0).AddComponent<enemySpawn> ();
		spawner.enemy = enemy;
		spawner.enemyMax = 3;
		spawner.spawnTime = 3;
		// Three spawn points at x −10, 0 and 10, 12 ahead of the player's start and at its height
		// of 1.
		foreach (var x in new[] { -10f, 0f, 10f }) Make ("spawnPoint", null, x, 1, 12).tag = "spawn";
	}
}
