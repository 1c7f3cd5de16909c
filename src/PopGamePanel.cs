/*
 * Runs a timed ball-matching minigame. The player drags across nearby balls of one colour, and
 * releasing a chain of three or more pops them, adds to the score and fills a fever gauge. Show
 * picks four dogs and deals a fresh board, Update drives the clock, touch input, fever and the
 * rolling score, and TouchDown and TouchUp build and resolve the chain. ballType lists every ball
 * by its Index, so any change to a ball's Index must also move it between those lists. When the
 * clock runs out, AnimTimeUp pops the remaining special balls and passes the final score to the
 * result popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class PopGamePanel : MonoBehaviour {
	/// <summary>
	/// Indexes of the four dogs Show picks for this round.
	/// </summary>
	public static int[] Dogs = new int[4];
	public static float MaxTime = 40;
	/// <summary>
	/// Fever is the gauge gain per scoring pop, so four pops fill it; FeverTime is the fever length
	/// in seconds and FeverStarTime the tick interval Update uses during fever.
	/// </summary>
	static float Fever = 0.25f;
	static float FeverTime = 5;
	static float FeverStarTime = 0.1f;
	public Sprite[] texBalls;
	public Sprite[] texBallOutlines;
	public Sprite[] texSpecialBalls;
	public Transform tmScore;
	public Transform tmStar;
	public Image imgStart;
	public Slider barTimer;
	public Text txtTimer;
	public LineRenderer line;
	public Image imgTimeUp;
	public Slider barFever;
	public Image imgFever;
	public Text txtScore;
	public Text imgCountDown;
	public Button btnReposition;

	int lastTime = 0;

	/// <summary>
	/// Seconds of fever left; zero means no fever, and pops fill the gauge only while it is zero.
	/// </summary>
	float fever = 0;
	float feverStar = 0;
	float feverStarCount = 0;

	PopBall currentPopBall;
	List<PopBall> selected = new List<PopBall>();

	float lastBoom = 0;
	int indexBoom = 0;

	public GridLayoutGroup grid;
	PopBall[] balls;
	/// <summary>
	/// Lists 0 to 3 hold balls of each normal colour; list 4 holds special balls, whose Index is
	/// 100 or more.
	/// </summary>
	List<PopBall>[] ballType = new List<PopBall>[5];

	Image[] imgStar;

	bool down = false;
	bool timeUp = false;

	float timeGame = MaxTime;
	/// <summary>
	/// Seconds since the last pop or touch, used to enable the reposition button.
	/// </summary>
	float timePop = 0;

	float bonus = 1;
	float score = 0;
	/// <summary>
	/// Target score; score chases it every frame for the rolling display.
	/// </summary>
	float destScore = 0;

	int exp;

	public static PopGamePanel Instance {
		get; private set;
	}
	public bool Visible { get { return gameObject.activeInHierarchy; } }

	public bool IsFever {
		get { return fever > 0; }
		private set {}
	}

	void Awake() {
		Instance = this;
		balls = grid.transform.GetComponentsInChildren<PopBall>();
		transform.localPosition = Vector3.zero;

		for (int i=0; i<ballType.Length; i++){
			ballType[i] = new List<PopBall>();
		}
	}
	void Start () {
		gameObject.SetActive (false);
	}

	public void Show () {
		gameObject.SetActive(true);

		// 도그 셋팅
		List<int> openDogs = new List<int>();
		int index = 0;
		// A dog with state 2 takes a slot in index order; a dog with state 1 joins the pool for
		// random picks.
		for (int i=0; i<30; i++) {
			int d = AppData.Dogs[i];
			if(d == 2){
				if(index < 4){
					Dogs[index++] = i;
				}
			} else if(d == 1){
				openDogs.Add(i);
			}
		}
		// Each draw is removed from the pool so no dog repeats; this relies on the pool having
		// enough dogs to fill the empty slots.
		while (index < 4) {
			int randomDog = openDogs[Random.Range(0, openDogs.Count)];
			bool isSame = false;
			for(int i=0; i<index;i++){
				if(Dogs[i] == randomDog){
					isSame = true;
					break;
				}
			}
			if(!isSame && index < Dogs.Length){
				Dogs[index++] = randomDog;
			}
			openDogs.Remove(randomDog);
		}

		// 팝 셋팅
		foreach(List<PopBall> ball in ballType){
			// Lists are emptied first so GetNextPopBall counts only the balls dealt so far.
			ball.Clear();
		}
		foreach(PopBall ball in balls){
			ball.Init(GetNextPopBall());
			ballType[ball.Index].Add(ball);
		}

		// 변수 초기화
		timeGame = MaxTime;
		exp = (int)timeGame;
		imgTimeUp.gameObject.SetActive(false);
		timeUp = false;
		lastTime = 0;
		fever = 0;
		barFever.value = 0;
		imgFever.gameObject.SetActive(false);
		score = destScore = 0;
		txtScore.text = "0";
		bonus = 1;

		StartCoroutine(AnimStart());

		// 재배치
		btnReposition.interactable = false;
	}

	/// <summary>
	/// Picks a colour to keep counts even. With 20 balls, minimum starts at 5; counts 5,3,3,4 give
	/// candidates 1 and 2. If every count is at least a quarter of the balls, any colour 0 to 3 is
	/// returned.
	/// </summary>
	int GetNextPopBall() {
		int[] count = new int[4];
		int minimum = balls.Length / 4;
		int minimumIndex = -1;
		for (int i=0; i<4; i++) {
			count[i] = ballType[i].Count;
			if (count[i] < minimum) {
				minimum = count[i];
				minimumIndex = i;
			}
		}
		if (minimumIndex == -1) {
			return Random.Range(0, 4);
		} else {
			List<int> candidates = new List<int>();
			for (int i=0; i<4; i++) {
				if (count[minimumIndex] == count[i]) {
					candidates.Add(i);
				}
			}
			return candidates[Random.Range(0, candidates.Count)];
		}
	}	

	// ball type change
	void ChangePopBalls(int index) {
		// Moves every ball in lists 0 to 2, except the target list, into the target list and calls
		// Change on it, so each ball's Index matches its list.
		for (int i=0; i<3; i++) {
			if (i == index) continue;
			while (ballType[i].Count > 0) {
				PopBall ball = ballType[i][0];
				ballType[i].RemoveAt(0);
				ball.Change(index);
				ballType[index].Add(ball);
			}
		}
	}

	// anytime
	public void Boom(PopBall ball) {
		// Adds the ball's BonusPoint to the target score, then re-deals the ball in a random
		// colour.
		destScore += ball.BonusPoint;
		Boom(ball, Random.Range(0, 4));
	}

	public void Boom(PopBall ball, int index) {
		timePop = 0;

		if(Time.time - lastBoom > 0.5f){
			indexBoom = 0;
		}
		lastBoom = Time.time;
		// Pops less than 0.5 s apart count as one burst, and each pop in it is placed 130 units
		// further along, five to a row.
		ball.rtm.anchoredPosition = new Vector2(50 + 130*(indexBoom%5), 130*(indexBoom/5 + 1));

		// ball list management
		ballType[ball.Index >= 100 ? 4 : ball.Index].Remove(ball);
		ball.Init(index);
		ballType[ball.Index].Add(ball);

		indexBoom++;
	}
	void AddFever () {
		// The exact check against 1 relies on the slider clamping at its maximum of 1.
		if(fever == 0){
			barFever.value += Fever;
			if(barFever.value == 1){
				fever = FeverTime;

				StartCoroutine(AnimFeverStart());
			}
		}
	}
	IEnumerator AnimFeverStart () {
		imgFever.gameObject.SetActive(true);
		SoundManager.Instance.Play("pop_fever_voice");
		float time = 0;
		float duration = 1.0f;
		while (time < duration) {
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
		}
	}
	void FeverEnd () {
		fever = 0;
		imgFever.gameObject.SetActive(false);
	}

	// engine
	void Update () {
		// While paused, the clock, input and fever all stand still.
		if (PausePopup.Instance.Visible) return;

		float dt = Time.deltaTime;

		if (timeGame > 0) {
			txtTimer.text = string.Format("{0:0}", timeGame);
			barTimer.value = timeGame / MaxTime;

			timeGame -= Time.deltaTime;
			// Clamping to zero sends the next frame into the time-up branch, which timeUp limits
			// to a single run.
			if(timeGame < 0) barTimer.value = timeGame = 0;

			ProcessTouch();

			if(fever == 0){
				barFever.value -= dt * 0.05f; // around 20 sec to empty
			} else {
				fever -= dt;
				// The bar shows the fraction of fever left; 2.5 s left gives 0.5.
				barFever.value = fever / FeverTime;
				if(fever < 0){
					FeverEnd();
				}
				else if(feverStar > FeverStarTime && imgStar != null){
					foreach (Image star in imgStar) {
						feverStarCount++;
					}
					feverStar -= FeverStarTime;
				}
				feverStar += dt;
			}
			
			// time count animation
			if(lastTime != (int)timeGame){
				lastTime = (int)timeGame;
				if(lastTime < 3){
					StartCoroutine(AnimCountDown());
				}
			}

			// reposition
			if(timePop > 3){
				// After 3 idle seconds the button is enabled, and the large negative value keeps
				// this from firing again until a touch or pop resets timePop.
				timePop = -MaxTime;
				btnReposition.interactable = true;
			} else if(!PausePopup.Instance.Visible){
				timePop += dt;
			}
		} else if(!timeUp){

			// fever end
			if(fever > 0){
				FeverEnd();
			}

			// touEnd
			if(currentPopBall != null){
				// A chain still held at time-up is resolved so it scores.
				TouchUp();
			}

			//animation
			StartCoroutine(AnimTimeUp());

			timeUp = true;
		}

		// score animation
		if (score != destScore) {
			// Each step moves (gap + 10) × 10 × dt, clamped so it never passes the target. A gap
			// of 100 at dt 0.02 moves 22; the +10 lets small gaps close.
			score = Mathf.Clamp (score + (destScore - score + 10f) * 10f * dt, score, destScore);
			txtScore.text = string.Format ("{0:N0}", Mathf.CeilToInt (score));
		}
	}

	// MOUSE CONTROL
	void ProcessMouse () {
		if (Input.GetMouseButton (0)) {
			TouchDown (Input.mousePosition);
		} else {
			if(down && (currentPopBall != null)){
				TouchUp ();
			}
		}
	}
	// TOUCH CONTROL
	void ProcessTouch () {
		// Holding the touch calls TouchDown every frame, and lifting it resolves the chain once.
		if (Input.touchCount > 0) {
			TouchDown (Input.GetTouch (0).position);
		} else {
			if(down && (currentPopBall != null)){
				TouchUp ();
			}
		}
	}
	void TouchDown (Vector3 touchPosition) {
		timePop = 0;

		Vector3 pos = Camera.main.ScreenToWorldPoint (touchPosition);
		RaycastHit2D hit = Physics2D.Raycast ((Vector2)pos, Vector2.zero);

		if (hit.collider != null) {
			if (hit.collider.tag == "PopBall") {
				down = true;
				PopBall tempPopBall = hit.collider.GetComponent<PopBall>();
				// A ball is accepted when nothing is held, or when it is a different, unchosen
				// ball of the same Index for which CheckDistance against the current ball returns
				// true.
				if(currentPopBall == null || (currentPopBall != tempPopBall && currentPopBall.Index == tempPopBall.Index && !selected.Contains(tempPopBall)
				   && tempPopBall.CheckDistance (currentPopBall))) {
					// ? ball
					int type = tempPopBall.Index / 100;
					// Index stores the type in hundreds and the colour in the remainder, so 200
					// gives type 2, colour 0.
					int index = tempPopBall.Index % 100;

					if(type > 0){
						// time getter
						if(!timeUp){
							// Type 1 adds 5 seconds, type 2 raises the final multiplier by 0.1,
							// type 3 has no extra effect, and higher types recolour balls.
							switch(type){
							case 1 :
								timeGame += 5f;
								break;
							case 2 :
								bonus += 0.1f;
								break;
							case 3 :
								break;
							default :
								ChangePopBalls(tempPopBall.Index - 4);
								break;
							}
						}

						// score
						if(type < 4){
							float score = tempPopBall.Boom(balls) * (IsFever ? 300 : 100); // around 150
							tempPopBall.ShowScore((int)score);
							destScore += score;
							this.Boom(tempPopBall);
						} else {
							this.Boom(tempPopBall, type - 3);
						}

						// fever
						AddFever();

						timePop = 0;
						btnReposition.interactable = false;
						SoundManager.Instance.Play("pop_block_special_boom");
					}

					// normal ball
					else {
						selected.Add (tempPopBall);
						currentPopBall = tempPopBall;
						currentPopBall.Select (true);
						SoundManager.Instance.Play ("pop_hanboot");
						foreach (PopBall obj in ballType[currentPopBall.Index]) {
							if ((obj != currentPopBall) && (!selected.Contains (obj))) {
								obj.CheckDistance (currentPopBall);
							}
						}
						if (selected.Count > 1) {
							line.SetVertexCount (selected.Count);
							for (int i = 0; i < selected.Count; i++) {
								Vector3 pos2 = selected [i].transform.position;
								// z = -1 draws the line in front of the balls.
								pos2.z = -1;
								line.SetPosition (i, pos2);
							}				
						}
					}
				}
			}
		}
	}
	void TouchUp () {
		foreach (PopBall obj in ballType[currentPopBall.Index]) {
			obj.Select (false);
		}
		int max = selected.Count;
		if (max >= 3) {
			foreach (PopBall obj in selected) {
				if (currentPopBall == obj) {
					// score display
					float score = (2 + (max - 2) * (max - 1) / 2) * (IsFever ? 300 : 100);
					currentPopBall.ShowScore((int)score);
					destScore += score;
					// Chains longer than 4 turn the last ball into a special instead of popping
					// it: 70% Index 300, 20% 100, 10% 200.
					if (max > 4) {
						float s = Random.value;
						ballType[obj.Index].Remove(obj);
						if(s < 0.7f){
							obj.Init(300);
						} else if(s < 0.9f) {
							obj.Init(100);
						} else {
							obj.Init(200);
						}
						ballType[4].Add(obj);
					} else {
						Boom(obj);
					}
				} else {
					Boom(obj);
				}
			}
			SoundManager.Instance.Play ("pop_block_boom");

			// fever
			AddFever();

			timePop = 0;
			btnReposition.interactable = false;
		}
		// Collapsing the line to two points at the origin hides it until the next chain.
		currentPopBall = null;
		selected.Clear ();
		line.SetVertexCount (2);
		line.SetPosition (0, Vector3.zero);
		line.SetPosition (1, Vector3.zero);
	}

	IEnumerator AnimTimeUp () {
		btnReposition.interactable = false;
		imgTimeUp.gameObject.SetActive(true);
		SoundManager.Instance.Play("pop_time_up_02");
		float time = 0;
		float duration = 0.5f;
		Color color = Color.white;
		color.a = 0;
		imgTimeUp.color = color;
		while (time < duration) {
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
			color.a = (time / duration);
			imgTimeUp.color = color;
		}
		time = 0;
		duration = 0.25f;
		while (time < duration) {
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
			color.a = (1 - time / duration) * 0.5f + 0.5f;
			imgTimeUp.color = color;
		}
		color.a = 0.5f;
		imgTimeUp.color = color;

		// Pops specials one per second from the end of list 4; each Boom removes the ball from
		// that list, so the loop ends.
		while (ballType[4].Count > 0) {
			PopBall ball = ballType[4][ballType[4].Count - 1];
			float score = ball.Boom(balls) * (IsFever ? 300 : 100);
			ball.ShowScore((int)score);
			destScore += score;
			Boom(ball);
			SoundManager.Instance.Play("pop_block_special_boom");
			yield return new WaitForSeconds(1);
		}

		yield return new WaitForSeconds(1);

		// Final score is the target score times bonus, rounded up.
		MinigameResultPopup.Instance.Show(Mathf.CeilToInt(destScore * bonus), "DoggyPop");
		gameObject.SetActive (false);
	}
	public void OnBtnManu () {
		PausePopup.Instance.Show ();
	}

	IEnumerator AnimCountDown () {
		SoundManager.Instance.Play("pop_time_up_01");
		float time = 0;
		float duration = 0.75f;
		while (time < duration) {
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
		}
	}

	IEnumerator AnimStart () {
		timePop = 0;
		imgStart.SetNativeSize();
		Vector3 scale = imgStart.transform.localScale;
		Color color = Color.white;
		color.a = 0;
		float time = 0;
		float duration = 0.5f;
		while (time < duration) {
			// Scale eases from half to full size along a sine curve as alpha rises, then alpha
			// falls along a cosine curve.
			imgStart.transform.localScale = scale * (0.5f + 0.5f * Mathf.Sin(time/duration * Mathf.PI * 0.5f));
			color.a = Mathf.Sin(time/duration * Mathf.PI * 0.5f);
			imgStart.color = color;
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
		}
		time = 0;
		while (time < duration) {
			color.a = Mathf.Cos(time/duration * Mathf.PI * 0.5f);
			imgStart.color = color;
			yield return new WaitForFixedUpdate();
			time += Time.fixedDeltaTime;
		}
		color.a = 0;
		imgStart.color = color;
	}

	public void OnBtnReposition () {
		timePop = 0;
		btnReposition.interactable = false;
		// reposition
		grid.enabled = false;
		grid.enabled = true;

		// remove ballType 0~3
		for (int i=0; i<4; i++){
			ballType[i].Clear();
		}

		// add ballType 0~3
		int length = balls.Length;
		for (int i=0; i<length; i++) {
			PopBall ball = balls[i];
			// Special balls keep their Index and stay in list 4; only normal balls are re-dealt
			// with balanced colours.
			if(ball.Index >= 100) continue;
			ball.Init(GetNextPopBall());
			ballType[ball.Index].Add(ball);
		}

	}

	public void Hide () {
		gameObject.SetActive(false);
	}
}
