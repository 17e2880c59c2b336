/*
 * Places a power and angle readout at the current tank's gun every frame after Update, on the side
 * of the screen where the tank sits. It fades the readout in while FireController is working and
 * out shortly after work stops.
 */
using UnityEngine;
using TMPro;

public class UI_FireController : MonoBehaviour
{
	public RectTransform root;
	public RectTransform localTransfom;
	public CanvasGroup canvasGroup;
	public TextMeshProUGUI power_Text;
	public TextMeshProUGUI angle_Text;


	public string powerText;
	public string angleText;

	public static UI_FireController instance;

	private float lastWorkTime;
	#region Variables
	#endregion

	#region Unity Hooks

	void Awake ()
	{
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	// Update is called once per frame
	void LateUpdate ()
	{
		TankController tank = GameReferee.P.GetCurrentTank ();
		Gun_TubeSetting gunTube = tank.gunTube1;
	
		// A point 20% of the way from the fire point toward the gun spine.
		Vector3 shootLine = Vector3.Lerp (gunTube.firePoint.position, gunTube.gunSpine.position, 0.2f);



		var screenSide = tank.GetTank ().sessionPosition;

		if (GameManager.P.reverseCam) {
			if (screenSide == SessionPosition.Left) {
				screenSide = SessionPosition.Right;
			} else {
				screenSide = SessionPosition.Left;
			}
		}
		// Offsets the readout 150 units toward the tank's screen side, after mirroring for a
		// reversed camera.
		if (screenSide == SessionPosition.Left) {
			localTransfom.anchoredPosition = new Vector2 (-150, 50);
		} else {
			localTransfom.anchoredPosition = new Vector2 (150, 50);
		}

		if (FireController.P.IsWorking ()) {
			lastWorkTime = Time.time;
		}

		// The readout stays up for 0.5 s after aiming stops. It fades in at 5 alpha per second and
		// out at 8 per second, so going from full to zero takes 0.125 s.
		if (GameManager.P.canUse && (FireController.P.IsWorking () || Time.time - lastWorkTime < 0.5f)) {
			canvasGroup.alpha = Mathf.MoveTowards (canvasGroup.alpha, 1, Time.deltaTime * 5);
		} else {
			canvasGroup.alpha = Mathf.MoveTowards (canvasGroup.alpha, 0, Time.deltaTime * 8);
		}

	
		// The text is only rebuilt while the readout is at least partly visible.
		if (canvasGroup.alpha > 0) {
			// Power is scaled by 1.02 before clamping; for example, 0.5 shows 51% and 0.99 shows
			// 100%.
			powerText = (int)(Mathf.Clamp01 (FireController.P.GetPower () * 1.02f) * 100) + "%";
			if (tank.GetTank ().sessionPosition == SessionPosition.Left) {
				// Left-side tanks show the mirrored angle, so a raw 30 reads 150. This uses the
				// unmirrored side, unlike the placement above.
				angleText = (int)(180 - FireController.P.GetAngle ()) + "<sup><size=140%>o";
			} else {
				angleText = (int)FireController.P.GetAngle () + "<sup><size=140%>o";
			}

			power_Text.text = powerText;
			angle_Text.text = angleText;
		}

		Utility.SetWorldPosition (root, shootLine);
	}

	#endregion
}
