/*
 * Builds a small world of five cars with their fixed views, a camera, a checkpoint, a mission
 * start, a nitro pickup, a police car and an obstacle, wires them into the scripts' public fields,
 * and runs one startup frame. Do turns each text command into stub input or a direct change of
 * state, then runs one more frame through PlayerLoop. Show reads the resulting state back as four
 * lines of text. Several objects are shared by reference between scripts, so the markers, the
 * arrow and the chPos audio source seen by one script are the same ones seen by the others.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's and the scene's part: builds the scene, runs frames for each command and tells
/// what a player would see.
/// </summary>
public class Scene {
	public GameObject[] cars = new GameObject[5];
	public GameObject[] markers = new GameObject[4];
	/// <summary>
	/// The order of the effects matters: indices 0 to 3 are the four reward effects, 4 is misFail
	/// and 5 is nitro, and the tests read them by these indices.
	/// </summary>
	public ParticleSystem[] particles = new ParticleSystem[6];
	public VehicleCamera view;
	public chkCont checkpoint;
	public bStartMission start;
	public PoliceLights police;
	public GameObject pickup, obstacle;
	public Collider carColl;

	public Scene () {
		// GameObject.all is static, so it is emptied here; otherwise a second Scene, as the tests
		// build, would also update and raycast against the objects of the first.
		GameObject.all.Clear();
		string[] names = { "SkyLine", "Dodge", "Merz", "MC", "Lambo" }, effects = { "f40k", "f80k", "f120k", "f200k", "misFail", "nitro" };
		Transform[][] views = new Transform[5][];
		for (int i = 0; i < 6; i++) {
			particles[i] = Add<ParticleSystem>(effects[i]);
		}
		for (int i = 0; i < 5; i++) {
			// Cars are created inactive, so PlayerLoop runs none of their behaviours until
			// something calls SetActive(true) on them.
			cars[i] = Inactive(names[i]);
			cars[i].tag = "car";
			// The boost command sets curTorque to this value, which is how the example reaches
			// shift power.
			cars[i].AddComponent<VehicleControl>().carSetting.shiftPower = 150;
			cars[i].AddComponent<VehicleGUI>();
			views[i] = new Transform[3];
			for (int v = 0; v < 3; v++) {
				views[i][v] = new GameObject(names[i] + " view " + (v + 1)).transform;
				// The three views of a car sit at (-1, 1.5, 2), (0, 1.5, 1) and (1, 1.5, 0), so
				// they are distinct and Show can tell them apart by position.
				views[i][v].position = new Vector3(v - 1, 1.5f, 2 - v);
			}
		}
		view = Add<VehicleCamera>("camera");
		checkpoint = Inactive("checkpoint").AddComponent<chkCont>();
		start = Add<bStartMission>("start mission");
		for (int i = 0; i < 4; i++) {
			markers[i] = new GameObject("start marker " + i);
		}
		view.gameObject.AddComponent<Camera>();
		view.gameObject.AddComponent<MotionBlur>();
		view.CarArray = cars;
		view.cameraSwitchView = new Transform[3];
		view.SkyLineCameras = views[0];
		view.DodgeCameras = views[1];
		view.MerzCameras = views[2];
		view.MCCameras = views[3];
		view.LamboCameras = views[4];
		// Bit 8 gives 256, matching the obstacle's layer 8 below, so the stub raycast tests the
		// obstacle and nothing else.
		view.lineOfSightMask = 1 << 8;
		view.cam = view.setBut = view.respBut = new Texture2D(1, 1);
		view.chkp0 = checkpoint.chkStart = start.chkStart = markers[0];
		view.chkp1 = checkpoint.chkStart1 = start.chkStart1 = markers[1];
		view.chkp2 = checkpoint.chkStart2 = start.chkStart2 = markers[2];
		view.chkp3 = checkpoint.chkStart3 = start.chkStart3 = markers[3];
		view.chkp4 = new GameObject("chkp4");
		view.pauseGUI = Inactive("pause menu");

		// One audio source serves both checkpoint and start, so its play count adds up the plays
		// from both.
		checkpoint.chPos = start.chPos = checkpoint.gameObject.AddComponent<AudioSource>();
		checkpoint.pickCoin = checkpoint.gameObject.AddComponent<AudioSource>();
		checkpoint.f40k = particles[0].gameObject;
		checkpoint.f80k = particles[1].gameObject;
		checkpoint.f120k = particles[2].gameObject;
		checkpoint.f200k = particles[3].gameObject;
		checkpoint.misFail = particles[4].gameObject;
		checkpoint.arrow3d = start.arrow3d = Inactive("arrow");
		checkpoint.Timer = Add<GUIText>("timer");
		checkpoint.TachometerSkin = new GUISkin();
		checkpoint.carCrash = new Font();
		start.chkCont = checkpoint.gameObject;
		start.takeMissionGUI = new GameObject("take mission");

		carColl = Add<Collider>("car collider");
		carColl.gameObject.tag = "carColl";
		pickup = Add<nitroScr>("nitro pickup").gameObject;
		pickup.GetComponent<nitroScr>().nitro = particles[5].gameObject;
		police = Add<PoliceLights>("police car");
		police.gameObject.AddComponent<AudioSource>();
		police.RedLights = new Light[] { Add<Light>("red light"), Add<Light>("red light") };
		police.BlueLights = new Light[] { Add<Light>("blue light"), Add<Light>("blue light") };
		obstacle = Inactive("obstacle");
		obstacle.AddComponent<SphereCollider>();
		obstacle.layer = 8;
		// A zero-length frame lets every enabled behaviour on an active object run Awake and
		// Start, so view.target is set before the first Show or Do.
		PlayerLoop.Run(0);
	}

	static T Add<T> (string name) where T : Component, new() {
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Inactive (string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// Carries out one command and returns what the player sees, or one line saying what was wrong.
	public string Do (string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Parsing is deferred until a case asks for a word; a non-number throws FormatException,
		// which the catch below reports.
		Func<int, float> n = i => float.Parse(w[i], CultureInfo.InvariantCulture);
		VehicleControl car = view.target.GetComponent<VehicleControl>();
		try {
			// The key is the verb plus the count of arguments, so "touch 50 618" becomes "touch
			// 2"; a wrong count or an empty line falls to the default and is reported as unknown.
			switch (w.Length == 0 ? "" : w[0] + " " + (w.Length - 1)) {
			case "press 1":
				// Names are matched ignoring case; a name that is not a member of KeyCode throws
				// ArgumentException and is reported as a bad value.
				Input.keysDown.Add(Enum.Parse<KeyCode>(w[1], true));
				break;
			case "touch 2":
			case "hold 2":
				// A Began touch is dropped after one frame, while a Stationary one from hold stays
				// until lift clears all touches.
				Input.touches.Add(new Touch { position = new Vector2 { x = n(1), y = n(2) }, phase = w[0] == "hold" ? TouchPhase.Stationary : TouchPhase.Began });
				break;
			case "lift 0":
				Input.touches.Clear();
				break;
			case "click 0":
				start.gameObject.SendMessage("OnMouseDown");
				break;
			case "checkpoint 0":
			case "nitro 0":
				GameObject entered = w[0] == "nitro" ? pickup : checkpoint.gameObject;
				// Only an active object gets the message, so triggers on a hidden checkpoint or a
				// taken pickup do nothing.
				if (entered.activeSelf) {
					entered.SendMessage("OnTriggerEnter", carColl);
				}
				break;
			case "speed 1":
				car.speed = n(1);
				break;
			case "boost 1":
				car.curTorque = w[1] == "on" ? car.carSetting.shiftPower : w[1] == "off" ? 0 : throw new FormatException();
				break;
			case "pose 4":
				view.target.position = new Vector3(n(1), 0, n(2));
				view.target.rotation = Quaternion.Euler(0, n(3), n(4));
				break;
			case "obstacle 0":
				// The obstacle goes halfway between the camera and a point height above the car,
				// so it lies on the camera's line of sight.
				obstacle.transform.position = (view.transform.position + view.target.position + new Vector3(0, view.height, 0)) * 0.5f;
				obstacle.SetActive(true);
				break;
			case "wait 1":
				// The loop stops at f = 2, so it runs one frame fewer than the rounded count and
				// the frame below makes up the last one: at a rate of 50, "wait 0.1" gives four
				// frames here and one below.
				for (int f = (int)Math.Round(n(1) * Application.targetFrameRate); f > 1; f--) {
					PlayerLoop.Run(1f / Application.targetFrameRate);
				}
				break;
			default:
				return "unknown command: " + line;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException) {
			return "bad value: " + line;
		}
		// Each accepted command runs exactly one frame after its input is queued, so a key press
		// or a new touch is seen in that frame only.
		PlayerLoop.Run(1f / Application.targetFrameRate);
		return Show();
	}

	public string Show () {
		// The camera is named after the switch view whose position it matches exactly, and is
		// called the chase view when it matches none.
		Transform car = view.target, cam = view.transform, fixedView = view.cameraSwitchView.FirstOrDefault(t => t.position.Equals(cam.position));
		GUIText timer = checkpoint.Timer;
		return $"car {car.gameObject.name} at {car.position} roll {car.eulerAngles.z:F0}; camera at {cam.position} view {fixedView?.gameObject.name ?? "chase"}, fov {view.camera.fieldOfView:F0}, blur {view.GetComponent<MotionBlur>().blurAmount:F2}\n" +
			$"time scale {Time.timeScale}, volume {AudioListener.volume}, pause menu {On(view.pauseGUI.activeSelf)}, car control {On(car.GetComponent<VehicleControl>().enabled)}; police red {On(police.RedLights[0].enabled)} blue {On(police.BlueLights[0].enabled)} siren {On(police.audio.enabled)}\n" +
			$"Level {PlayerPrefs.GetInt("Level")}, Cash {PlayerPrefs.GetInt("Cash")}, timer {On(timer.gameObject.activeSelf)} \"{timer.text}\" {(timer.color.Equals(Color.red) ? "red" : "cyan")}; checkpoint {On(checkpoint.gameObject.activeSelf)} at {checkpoint.transform.position}, arrow {On(checkpoint.arrow3d.activeSelf)}; start markers shown:{string.Concat(markers.Select((m, i) => m.activeSelf ? " " + i : ""))}\n" +
			$"nitro pickup {On(pickup.activeSelf)}; particles:{string.Concat(particles.Select(p => " " + p.gameObject.name + " " + p.particleCount))}; chPos played {checkpoint.chPos.plays}, pickCoin played {checkpoint.pickCoin.plays}";
	}

	static string On (bool on) {
		return on ? "on" : "off";
	}
}
