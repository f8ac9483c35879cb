/*
 * Moves the camera rig up with the pile and, in an optional gyro mode, turns the camera with the
 * device. Each tick the container eases toward CameraHeight with SmoothDamp, and the camera
 * follows the gyroscope when both gyro support and the mode are on. Space toggles the mode, and
 * the deploy button shows only while the camera's yaw is within 30 degrees of zero. EnableGyro
 * records the rotations that turning the mode off restores.
 */
using UnityEngine;

public class GyroCamera : MonoSingleton<GyroCamera>, IUpdatable
{
    public bool enableGyro = false;
    private Gyroscope gyro;

    public GameObject container;

    private Quaternion rot;
    private Quaternion camerastart;
    private Quaternion containerDefault;
    private bool isVr;

    public float smoothTime = 0.3F;
    private Vector3 velocity = Vector3.zero;


    void Start()
    {
        // Matches the field of view that ToggleVr restores when the mode is turned off.
        Camera.main.fieldOfView = 88;
        enableGyro = EnableGyro();
        transform.SetParent(container.transform, false);
    }

    void OnEnable()
    {
        CorutineManager.AddUpdatable(this);
    }

    void OnDisable()
    {
        CorutineManager.RemoveUpdatable(this);
    }

    public void UpdateMe()
    {
        Vector3 targetPosition = new Vector3(0f, MonoSingleton<DeployMonsterManager>.Instance.CameraHeight, 0);
        container.transform.position = Vector3.SmoothDamp(container.transform.position, targetPosition, ref velocity, smoothTime);
        if (enableGyro && isVr)
        {
            // rot is a half turn about z, applied after the device attitude.
            transform.localRotation = gyro.attitude * rot;
        }
        UpdateByWSAD();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            ToggleVr();
        }

        if (MonoSingleton<DeployMonsterManager>.Instance.isDeploAble)
        {
            var yaw = transform.rotation.eulerAngles.y;
            // A yaw of 340 or 20 shows the button, and a yaw of 90 hides it.
            MonoSingleton<DeployMonsterManager>.Instance.btnImg.gameObject.SetActiveNonDub(yaw >= 330 || yaw <= 30);
        }
    }
    public bool EnableGyro()
    {
        camerastart = transform.rotation;
        containerDefault = container.transform.rotation;

        if (SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.updateInterval = 0.05f;
            gyro.enabled = true;

            rot = new Quaternion(0, 0, 1, 0);

            return true;
        }
        else
        {
            rot = new Quaternion(0, 0, 1, 0);
            return false;
        }
    }

    public void ToggleVr()
    {
        isVr = !isVr;
        if (!isVr)
        {
            Camera.main.fieldOfView = 88;
            container.transform.rotation = containerDefault;
            transform.rotation = camerastart;
        }
        else
        {
            Camera.main.fieldOfView = 60;
            container.transform.rotation = Quaternion.Euler(90, 90, 0);
        }

    }

    void UpdateByWSAD()
    {
    }
}
