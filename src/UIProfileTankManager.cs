/*
 * Builds one preview tank under this object for a profile view and renders it through its own
 * camera into render textures. Each show call first destroys the active TankController objects
 * under this object. It then instantiates the chosen tank's prefab at a fixed world position and
 * loads its properties. One frame later it moves the tank's time position and places it on the
 * right side. The saved tank index, theme and upgrade come from online prefs.
 */
using System.Collections;
using UnityEngine;

public class UIProfileTankManager : MonoBehaviour
{
  public static UIProfileTankManager p;
  public Camera cam;
  private Tank currentTank;

  void Awake()
  {
    p = this;
    // The camera starts disabled; GetRenderTexture enables it on first use and leaves it enabled.
    cam.enabled = false;
  }
  void Start()
  {

  }
  public void ShowMyTank()
  {
    StartCoroutine(_ShowMyTank());
  }
    public void ShowUserTank(TankData tankData)
    {
      StartCoroutine(_ShowUserTank(tankData));
    }
  public RenderTexture GetRenderTexture(Vector2 resolution)
  {
    return GetRenderTexture((int)resolution.x, (int)resolution.y);
  }
  public RenderTexture GetRenderTexture(int width, int height)
  {
    RenderTexture renderTexture = new RenderTexture(width, height, 0);
    // Without a camera, the new texture is returned blank. With one, the camera is pointed at the
    // texture, renders once, and stays targeted at it afterwards.
    if (cam == null)
    {
      return renderTexture;
    }

    cam.enabled = true;
    renderTexture.hideFlags = HideFlags.DontUnloadUnusedAsset;
    cam.targetTexture = renderTexture;
    cam.Render();

    return renderTexture;
  }

  public int GetMyTankId()
  {
    return TankManager.GetIndexById(GameNetwork.GetOnlinePrefsInteger("CurrentTankId", 0));
  }

  IEnumerator _ShowMyTank(int upgrade = -1)
  {
    Remove();

    int tankIndex = this.GetMyTankId();

    GameObject go = Instantiate(TankManager.instance.tanks[tankIndex].GetPerfab(), new Vector3(102f, 4f, 0f), Quaternion.identity);
    go.transform.parent = transform;
    Tank tank = go.GetComponent<Tank>();
    currentTank = tank;
    TankController tc = go.GetComponent<TankController>();
    TankProperties tp = go.GetComponent<TankProperties>();

    // A negative upgrade, the default, loads the saved properties; zero or more shows the saved
    // theme at that upgrade.
    if (upgrade >= 0)
    {
        tp.LoadCustomProperties(-1, upgrade);
    }
    else
    {
        tp.LoadProperties();
    }
    tc.xTimePos = -15f;
    tc.moveSpeed = 15f;

    // The second xTimePos value is applied one frame after the first.
    yield return true;

    tc.xTimePos = -21f;
    tank.sessionPosition = SessionPosition.Right;
  }
    public TankData GetMyTankData()
    {
        int tankIndex = this.GetMyTankId();
        // Theme and upgrade are read under keys built from the tank index, so index 3 reads
        // "tank(3)theme" and "tank(3)upgrade", each defaulting to 0.
        int theme = GameNetwork.GetOnlinePrefsInteger("tank(" + tankIndex + ")theme", 0);
        int upgrade = GameNetwork.GetOnlinePrefsInteger("tank(" + tankIndex + ")upgrade", 0);
        return new TankData(tankIndex, theme, upgrade);
    }
    public IEnumerator _ShowUserTank(TankData tankData)
  {
    Remove();

    int tankIndex = TankManager.GetIndexById(tankData.id);

    GameObject go = Instantiate(TankManager.instance.tanks[tankIndex].GetPerfab(), new Vector3(102f, 4f, 0f), Quaternion.identity);
    go.transform.parent = transform;
    Tank tank = go.GetComponent<Tank>();
    currentTank = tank;
    TankController tc = go.GetComponent<TankController>();
    TankProperties tp = go.GetComponent<TankProperties>();

    tp.LoadCustomProperties(tankData.theme, tankData.upgrade);
    tc.xTimePos = -10f;
    tc.moveSpeed = 15f;

    yield return true;

    tc.xTimePos = -21f;
    tank.sessionPosition = SessionPosition.Right;
  }
  public void RefreshTank()
  {
    if(currentTank != null)
    {
      TankProperties tp = currentTank.GetComponent<TankProperties>();
      tp.LoadProperties();
    }
  }
  public void Remove()
  {
    TankController[] tankControllers = GetComponentsInChildren<TankController>();

    foreach (TankController tc in tankControllers)
    {
      Destroy(tc.gameObject);
    }
  }
}
