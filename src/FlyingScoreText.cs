using UnityEngine;

/// <summary>
/// Score popup. It hangs in front of the main camera at the position its caller set, shows
/// scoreText, waits delay seconds, then rises for a second and destroys itself.
/// </summary>
public class FlyingScoreText : MonoBehaviour {

	public string scoreText = "";
	public float delay = 0f;

	private Color textColor = Color.white;
	private float timeCount;

	public void setCustomColor(Color color) {
		textColor = color;
	}

	void Start () {
		Vector3 pos = transform.position;
		transform.parent = Camera.main.transform;
		transform.localPosition = pos;
		transform.localRotation = Quaternion.identity;

		EasyFontTextMesh textMesh = GetComponent<EasyFontTextMesh>();
		textMesh.Text = scoreText;
		textMesh.renderer.material.color = textColor;
	}

	void Update () {
		timeCount += Time.deltaTime;
		if (timeCount > delay) {
			transform.localPosition += Vector3.up * Time.deltaTime;
		}
		if (timeCount > delay + 1f) {
			Destroy(gameObject);
		}
	}
}
