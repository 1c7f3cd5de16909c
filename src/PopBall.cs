/*
 * Drives one ball of the pop game. Init resets its physics and picks its look: indexes below 100
 * map to a dog slot, and 100 or more to a special ball. Distance checks against other balls light
 * the outline of dog balls, and Boom hands every nearby dog ball to the panel. Scored points float
 * up as text that is reparented to the panel's score layer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopBall : MonoBehaviour {

	public int Index { get; private set; }

	public int BonusPoint { get; private set; }

	public Image imgBall;
	public Image imgLight;
	public Image imgSpot;

	public Text txtScore;
	RectTransform rtmScore;

	public TweenScale animScale;

	public RectTransform rtm;

	Transform tm;

	Rigidbody2D rb;

	void Awake()
	{
		tm = transform;

		rtm = tm as RectTransform;

		txtScore.text = string.Empty;
		rtmScore = txtScore.rectTransform;

		rb = GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		// Reparented so the floating score no longer follows the ball's transform.
		rtmScore.SetParent(PopGamePanel.Instance.tmScore);
	}

	public void Init(int index)
	{
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Random.Range(-10f, 10f);

		Change(index);

		Vector3 pos = tm.localPosition;
		pos.x += Random.Range(-20f, 20f);
		tm.localPosition = pos;

		imgSpot.gameObject.SetActive(false);
		imgLight.gameObject.SetActive(false);
	}

	public void Change(int index)
	{
		Index = index;

		if (index < 100) {
			int dogIndex = PopGamePanel.Dogs[index];
			BonusPoint = AppData.BonusPoint(DataManager.DogData.GetData(dogIndex), AppData.DogsLevel[dogIndex]);

			imgBall.overrideSprite = PopGamePanel.Instance.texBalls[dogIndex];
			imgLight.overrideSprite = PopGamePanel.Instance.texBallOutlines[dogIndex];
		} else {
			// Index 200 picks texSpecialBalls[1]; special balls give no bonus.
			imgBall.overrideSprite = PopGamePanel.Instance.texSpecialBalls[index / 100 - 1];
			BonusPoint = 0;
		}
	}

	public void Select(bool selected)
	{
		imgSpot.gameObject.SetActive(selected);
		imgLight.gameObject.SetActive(selected);

		if (selected) {
			animScale.Reset();
			animScale.enabled = true;
		}
	}

	public bool CheckDistance(PopBall ball)
	{
		// 30000 is a squared distance, about 173 units in anchored space.
		return CheckDistance(ball, 30000f);
	}

	public bool CheckDistance(PopBall ball, float sqrDistance)
	{
		float distance = (rtm.anchoredPosition - ball.rtm.anchoredPosition).sqrMagnitude;
		bool close = distance < sqrDistance;

		if (Index < 100) {
			imgLight.gameObject.SetActive(close);
		}

		return close;
	}

	public void ShowScore(int score)
	{
		txtScore.text = string.Format("{0:N0}", score);
		StartCoroutine(AnimScore());
	}

	IEnumerator AnimScore()
	{
		Color color = txtScore.color;
		color.a = 1f;
		txtScore.color = color;

		rtmScore.position = transform.position - Vector3.forward;
		Vector2 pos = rtmScore.anchoredPosition;

		float y = pos.y;
		float time = 0f;
		float duration = 0.5f;
		while (time < duration) {
			// Alpha falls from 1 along a quarter cosine while the text rises 50 units, eased by a
			// cube.
			color.a = Mathf.Cos(time / duration * Mathf.PI * 0.5f);
			txtScore.color = color;
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
			pos.y = Mathf.Lerp(y, y + 50f, Mathf.Pow(time / duration, 3f));
			rtmScore.anchoredPosition = pos;
		}

		color.a = 0f;
		txtScore.color = color;
	}

	public int Boom(PopBall[] balls)
	{
		int cnt = 0;
		foreach (PopBall ball in balls) {
			// 55000 is squared, about 235 units; special balls are skipped.
			if (ball.Index < 100 && CheckDistance(ball, 55000f)) {
				PopGamePanel.Instance.Boom(ball);
				cnt++;
			}
		}

		// Five is added on top of the count of dog balls caught in the blast.
		return cnt + 5;
	}
}
