/*
 * Checks the game level's own scripts with ads switched off: car steering and speed, stages
 * following bikes, and the scroll view's text. The constructor runs one frame so that Awake and
 * Start have run before each test sets its input and runs the next frame.
 */
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
	public GameTests()
	{
		// Switching ads off keeps the banner from sending requests.
		Scenes.Ads().SMAdsEnabled = false;
		Scenes.Build(0);
		Host.Frame();
	}

	[Fact]
	public void TheCarSteersByTiltAndSpeedsUpWhileTouched()
	{
		Transform car = Find("Car").transform;
		Vector3 start = car.position;
		// A tilt of 0.5 is expected to move the car 1.5 along x and 2 along z in one frame, and a
		// touch raises the z step to 4.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Host.Frame();
		Assert.Equal(start.x + 1.5f, car.position.x, 3);
		Assert.Equal(start.z + 2, car.position.z, 3);
		Touch(400, 300);
		Host.Frame();
		Assert.Equal(start.z + 6, car.position.z, 3);
	}

	[Fact]
	public void StagesFollowTheirBikesAndTurn()
	{
		Find("bike2").transform.position = new Vector3(2, 1, 3);
		// A stage with no bikes must stay where it is but still turn.
		GameObject other = new GameObject("stage");
		other.AddComponent<RotateStage>();
		other.transform.position = new Vector3(5, 5, 5);
		Transform plane1 = Find("plane1").transform, plane2 = Find("plane2").transform;
		float turned = plane2.eulerAngles.y;
		Time.deltaTime = 0.5f;
		Host.Frame();
		// plane1 follows bike1 at the origin and plane2 follows bike2, each lowered by these
		// amounts in a half-second frame.
		Assert.Equal((0f, -0.03f, 0f), (plane1.position.x, plane1.position.y, plane1.position.z));
		Assert.Equal((2.015f, 0.974f, 3f), (plane2.position.x, plane2.position.y, plane2.position.z));
		Assert.Equal((5f, 5f, 5f), (other.transform.position.x, other.transform.position.y, other.transform.position.z));
		Assert.Equal(turned - 10, plane2.eulerAngles.y, 3);
		Assert.Equal(-10, other.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void ScrollViewAddsAndClearsItsText()
	{
		// Frame clears pressedButton after OnGUI, so the press acts in the first frame and the
		// second frame prints the result.
		Host.pressedButton = "Add More Text";
		Host.Frame();
		Host.Frame();
		Assert.Equal("This is a long-ish string\nHere is another line\n[Clear]\n[Add More Text]\n", Host.gui.ToString());
		Host.pressedButton = "Clear";
		Host.Frame();
		Host.Frame();
		Assert.Equal("\n[Clear]\n[Add More Text]\n", Host.gui.ToString());
	}
}
