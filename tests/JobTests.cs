/*
 * Runs each job the scripts offer, then the branches they rest on, through the example's Scene and
 * its text commands, and checks the state that results. The stubs keep their state in static
 * fields (GameObject.all, Input, Time, AudioListener, PlayerPrefs.path), so parallel runs are
 * switched off for the assembly and every test gets a fresh PlayerPrefs file and a time scale of
 * 1. A test first stores any PlayerPrefs the scene must read at startup, then calls Start, then
 * sends commands and asserts.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job the scripts offer, then the branches they rest on; each drives the example's scene
/// with its commands, on a PlayerPrefs file of its own.
/// </summary>
public class JobTests : System.IDisposable {
	Scene scene;

	/// <summary>
	/// xUnit builds a new instance for each test, so each one gets its own random prefs file; the
	/// time scale is reset because the pause tests leave it at 0.
	/// </summary>
	public JobTests () {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Time.timeScale = 1;
	}

	public void Dispose () {
		File.Delete(PlayerPrefs.path);
	}

	/// <summary>
	/// Kept apart from the constructor so a test can store prefs before the scene's startup frame
	/// reads them.
	/// </summary>
	void Start () {
		scene = new Scene();
	}

	void Do (params string[] commands) {
		foreach (string command in commands) {
			scene.Do(command);
		}
	}

	static void Near (Vector3 expected, Vector3 actual) {
		// Each coordinate may differ by less than 0.05.
		Assert.Equal(new[] { expected.x, expected.y, expected.z }, new[] { actual.x, actual.y, actual.z }, (a, b) => System.Math.Abs(a - b) < 0.05f);
	}

	string Lights () {
		// Gives "R", "B", "RB" or "" for which lights are on, with " silent" added when the
		// siren's source is off.
		return (scene.police.RedLights[0].enabled ? "R" : "") + (scene.police.BlueLights[0].enabled ? "B" : "") + (scene.police.audio.enabled ? "" : " silent");
	}

	[Fact]
	public void PoliceLightsFlashTheCycleAndTurnOff () {
		Start();
		Do("press H");
		string steps = Lights();
		int frames = 0;
		// Each change of the lights is appended after a comma, so an empty entry means all off;
		// the loop ends once 13 characters are recorded or after 100 waits, and frames counts
		// waits, not engine frames.
		while (steps.Length < 13 && frames < 100) {
			Do("wait 0.01");
			frames++;
			if (Lights() != steps.Substring(steps.LastIndexOf(',') + 1)) {
				steps += "," + Lights();
			}
		}
		Assert.Equal(("R,,R,,B,,B,,R", 36), (steps, frames));
		Do("press H");
		Assert.Equal(" silent", Lights());
	}

	[Fact]
	public void TheChosenCarIsFollowedAndAnObstaclePullsTheCameraIn () {
		// Car 2 is the third car, which the assertions below expect as the only active car and the
		// camera's target.
		PlayerPrefs.SetInt("Car", 2);
		Start();
		Assert.Equal(new[] { false, false, true, false, false }, System.Array.ConvertAll(scene.cars, c => c.activeSelf));
		Assert.Same(scene.cars[2].transform, scene.view.target);
		Do("pose 10 0 90 0", "wait 0.1");
		Assert.True(scene.view.transform.position.x > 6, "the swing is damped");
		Do("wait 2");
		// Pitching (0, 0, -5) by 20 degrees gives about (0, 1.7, -4.7), and turning it by 90
		// degrees gives (-4.7, 1.7, 0); added to the car raised by 1 this is about (5.3, 2.7, 0).
		Vector3 behind = Quaternion.Euler(20, 90, 0) * new Vector3(0, 0, -5) + new Vector3(10, 1, 0);
		Near(behind, scene.view.transform.position);
		Do("obstacle");
		Assert.InRange(scene.view.transform.position.x, 8, 8.3f);
		Do("speed 200");
		Assert.Equal(80, scene.view.camera.fieldOfView);
		Do("speed 500");
		Assert.Equal(90, scene.view.camera.fieldOfView);
	}

	[Fact]
	public void CAndTheCameraButtonCycleTheViewsBackToTheChase () {
		Start();
		Vector3 chase = scene.view.transform.position;
		Do("press C");
		Assert.Equal(scene.view.SkyLineCameras[0].position, scene.view.transform.position);
		// Touch positions are screen points on the stub's 1024 by 768 screen.
		Do("touch 50 618");
		Assert.Equal(scene.view.SkyLineCameras[1].position, scene.view.transform.position);
		Do("press C", "press C", "wait 2");
		Near(chase, scene.view.transform.position);
		// A held touch elsewhere stays in the list while the button is touched, checking that the
		// button still responds with a second finger down.
		Do("hold 500 300", "touch 50 618", "lift");
		Assert.Equal(scene.view.SkyLineCameras[0].position, scene.view.transform.position);
	}

	[Fact]
	public void EscapePausesAndResumes () {
		Start();
		Do("press Escape", "wait 1");
		VehicleControl control = scene.cars[0].GetComponent<VehicleControl>();
		Assert.Equal((0f, 0f, true, false, false), (Time.timeScale, AudioListener.volume, scene.view.pauseGUI.activeSelf, control.enabled, scene.cars[0].GetComponent<VehicleGUI>().enabled));
		Do("press Escape");
		Assert.Equal((1f, 1f, false, true, true), (Time.timeScale, AudioListener.volume, scene.view.pauseGUI.activeSelf, control.enabled, scene.cars[0].GetComponent<VehicleGUI>().enabled));
		Do("pose 0 0 90 0", "wait 2");
		Assert.True(scene.view.transform.position.x < -4, "the camera follows again");
	}

	[Fact]
	public void SettingsButtonPausesAndResumesKeepingTheSoundSetting () {
		PlayerPrefs.SetInt("Sound", 0);
		Start();
		Do("touch 50 718");
		Assert.Equal((0f, true), (Time.timeScale, scene.view.pauseGUI.activeSelf));
		Do("touch 50 718", "wait 0.5");
		Assert.Equal((1f, 0f, false), (Time.timeScale, AudioListener.volume, scene.view.pauseGUI.activeSelf));
	}

	[Fact]
	public void OnlyACarOnItsRoofIsFlippedBack () {
		Start();
		Do("pose 0 0 30 180", "press P");
		// Adding 1 before the modulo accepts a roll just under 360, such as 359.5, which becomes
		// 0.5.
		Assert.InRange((scene.view.target.eulerAngles.z + 1) % 360, 0, 2);
		Do("pose 0 0 30 20", "press P");
		Assert.InRange(scene.view.target.eulerAngles.z, 19, 21);
		// A roll of 200 is turned by 180 back to 20, just as 180 became about 0 above, while a
		// roll of 20 was left alone.
		Do("pose 0 0 30 200", "touch 150 718");
		Assert.InRange(scene.view.target.eulerAngles.z, 19, 21);
	}

	[Fact]
	public void SoundSettingSetsTheVolume () {
		Start();
		Assert.Equal(1, AudioListener.volume);
		PlayerPrefs.SetInt("Sound", 0);
		// The volume follows a setting changed after startup, so the setting is read again during
		// later frames.
		Do("wait 0.1");
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void OnlyTheSavedLevelsMarkerShows () {
		PlayerPrefs.SetInt("Level", 2);
		Start();
		Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(scene.markers, m => m.activeSelf));
	}

	[Fact]
	public void BlurRisesAtShiftPowerAndFades () {
		Start();
		MotionBlur blur = scene.view.GetComponent<MotionBlur>();
		Do("boost on", "wait 1");
		Assert.True(blur.blurAmount > 0.95f);
		Do("boost off", "wait 1");
		Assert.InRange(blur.blurAmount, 0.2f, 0.5f);
	}

	[Fact]
	public void ClickStartsTheMission () {
		PlayerPrefs.SetInt("Level", 1);
		Start();
		Do("click");
		Assert.True(scene.checkpoint.arrow3d.activeSelf);
		Assert.True(scene.checkpoint.gameObject.activeSelf);
		Assert.Equal(new Vector3(1262f, -18.8f, -229f), scene.checkpoint.transform.position);
		Assert.False(scene.start.takeMissionGUI.activeSelf);
		Assert.Equal(1, scene.checkpoint.chPos.plays);
	}

	[Fact]
	public void EachLevelsRoutePaysItsRewardAndStoresTheNextLevel () {
		Start();
		// Checkpoint commands per level: one right after the click, the middle ones from the loop
		// starting at 2, and the last one apart, e.g. 1 + 9 + 1 = 11 for level 0.
		int[] points = { 11, 10, 10, 11 };
		int[] cash = { 40000, 120000, 240000, 440000 };
		for (int level = 0; level < 4; level++) {
			Do("click", "checkpoint");
			if (level == 0) {
				Assert.Equal(new Vector3(-31f, -18.8f, 545f), scene.checkpoint.transform.position);
			}
			for (int i = 2; i < points[level]; i++) {
				Do("checkpoint");
			}
			Assert.Equal(level, PlayerPrefs.GetInt("Level"));
			Do("checkpoint");
			// The cash adds up 40000, 80000, 120000 and 200000, one reward effect per level, and
			// the effect fired is particles[level].
			Assert.Equal((cash[level], level + 1, 1), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("Level"), scene.particles[level].particleCount));
			Assert.False(scene.checkpoint.gameObject.activeSelf || scene.checkpoint.arrow3d.activeSelf || scene.checkpoint.Timer.gameObject.activeSelf);
			Assert.Equal(new[] { 120, 130, 150, 150 }[level], PlayerPrefs.GetFloat("TotalTime"));
		}
		Assert.Equal(4, scene.checkpoint.pickCoin.plays);
		// chPos is shared between the checkpoint and the start, so this counts plays from both.
		Assert.Equal(42, scene.checkpoint.chPos.plays);
	}

	[Fact]
	public void TheTimeRunsOutAndTheMissionResets () {
		Start();
		Do("click");
		Assert.Equal(("02 : 30", Color.cyan, 1, 150f), (scene.checkpoint.Timer.text, scene.checkpoint.Timer.color, PlayerPrefs.GetInt("1stStart"), PlayerPrefs.GetFloat("TotalTime")));
		// Near the end the timer shows red; the misFail effect, particles[4], fires once it runs
		// out.
		Do("checkpoint", "checkpoint", "wait 141");
		Assert.Equal(("00 : 08", Color.red), (scene.checkpoint.Timer.text, scene.checkpoint.Timer.color));
		Do("wait 9");
		Assert.Equal(1, scene.particles[4].particleCount);
		Assert.False(scene.checkpoint.gameObject.activeSelf || scene.checkpoint.arrow3d.activeSelf || scene.checkpoint.Timer.gameObject.activeSelf);
		Assert.Equal(new Vector3(531f, -18.8f, 541f), scene.checkpoint.transform.position);
		Do("click", "checkpoint");
		Assert.Equal("02 : 29", scene.checkpoint.Timer.text);
		Assert.Equal(new Vector3(-31f, -18.8f, 545f), scene.checkpoint.transform.position);
	}

	[Fact]
	public void IAndOStoreTheLevelDuringAMission () {
		Start();
		Do("press I");
		Assert.Equal(0, PlayerPrefs.GetInt("Level"));
		Do("click", "press I");
		Assert.Equal(3, PlayerPrefs.GetInt("Level"));
		Do("press O");
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void TheNitroPickupIsTakenForGood () {
		Start();
		Do("nitro");
		Assert.Equal((1, 1, false), (scene.particles[5].particleCount, PlayerPrefs.GetInt("Nitro"), GameObject.all.Contains(scene.pickup)));
		// The pickup's state is kept in PlayerPrefs, so a new scene on the same prefs file drops
		// the new pickup as well.
		Start();
		Assert.False(GameObject.all.Contains(scene.pickup));
	}
}
