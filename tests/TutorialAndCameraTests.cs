/*
 * Plays the first-game tutorial and the camera rig through player input. Alert shows the screen
 * only while the global UI is alerting and a fixed marker otherwise, so tests can check each
 * prompt's text and that none is up. The camera tests check that the rig rises with the pile, that
 * space toggles VR mode's field of view and rotation and hides the deploy button, and that a
 * gyroscope shows the VR button and turns the camera.
 */
using UnityEngine;
using Xunit;

public class TutorialAndCameraTests : PlayerTest
{
    static string Alert { get { return MonoSingleton<GlobalUi>.Instance.IsAlerting() ? Player.Show() : "(none)"; } }

    [Fact]
    public void J15_the_first_game_walks_through_the_tutorial_and_saves_its_end()
    {
        StartGame(tutorialStep: 0);
        Until(() => Alert.Contains("Welcome to"));
        Do("tap yes", "wait 1.1");
        Assert.Contains("Let's try to drop the animals", Alert);
        Do("tap yes", "wait 1.1");
        Assert.Equal("(none)", Alert);

        DeployAndSettle();
        Do("wait 0.5");
        Assert.Contains("Oh, nice!", Alert);
        Do("wait 0.6", "tap yes", "wait 1.1");
        Assert.Contains("By the way", Alert);
        Do("tap yes", "wait 1.1");
        // After the explanatory prompts the step is still 0 in memory; the file read at the end
        // shows it saved as 1 only after the second drop.
        Assert.Equal(0, Save.tutorialStep);

        DeployAndSettle();
        Do("wait 0.5");
        Assert.Contains("Phone with Gyro can play VR mode", Alert);
        Assert.Equal(1, JsonUtility.FromJson<PlayingDataSave>(new SaveEncrypt("Icon").Load("gameicon")).tutorialStep);
    }

    [Fact]
    public void J15_a_later_game_shows_no_tutorial()
    {
        StartGame(tutorialStep: 1);
        Engine.Run(2f);
        Assert.Equal("(none)", Alert);
    }

    [Fact]
    public void J16_the_rig_follows_the_pile_and_space_toggles_VR_which_hides_the_deploy_button()
    {
        StartGame();
        DeployAndSettle();
        Engine.Run(3f);
        var rig = MonoSingleton<GyroCamera>.Instance.container.transform;
        // The rig sits 4 above the pile height but never below 7; a height of 2 gives 6, so it
        // stays at 7.
        Assert.Equal(System.Math.Max(7f, Manager.CurrentHeight + 4), rig.position.y, 1);

        Do("key space");
        Assert.Equal(60f, Camera.main.fieldOfView);
        // VR mode narrows the view to 60 degrees and turns the rig to look straight down along its
        // new axis.
        Assert.Equal(Quaternion.Euler(90, 90, 0).eulerAngles, rig.rotation.eulerAngles);
        Assert.False(Manager.btnImg.gameObject.activeSelf);

        Do("key space");
        Assert.Equal(88f, Camera.main.fieldOfView);
        Assert.True(Manager.btnImg.gameObject.activeSelf);
    }

    [Fact]
    public void J16_with_a_gyroscope_the_VR_button_shows_after_the_tutorial_and_the_attitude_turns_the_camera()
    {
        Engine.SetGyroscope(true);
        try
        {
            StartGame(tutorialStep: 1);
            Assert.Contains("resetCamBtn", Player.Show());
            Assert.Equal(60f, Camera.main.fieldOfView);
            Do("tilt 0 40 0");
            // The device attitude is applied followed by a fixed half-turn about z.
            Assert.Equal(Quaternion.Euler(0, 40, 0) * new Quaternion(0, 0, 1, 0), Camera.main.transform.localRotation);
            Do("tap resetCamBtn");
            Assert.Equal(88f, Camera.main.fieldOfView);
        }
        finally { Engine.SetGyroscope(false); }
    }
}
