/*
 * Drives a fishing boat from touch input: holding either half of the screen moves the boat that
 * way and lowers the rope, and letting go reels the rope back at double speed. A hooked fish is
 * banked by CatchFish once the rope returns above its starting height. A Failure call spends a
 * worm and a heart. Awake must run first, since it records the rope and hook start heights that
 * Throw measures from.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	public static PlayerController Instance;

	public int hp;

	public GameObject[] hpImages;

	/// <summary>
	/// x is the leftmost and y the rightmost boat position allowed by FixPlayerPosition.
	/// </summary>
	public Vector2 playerBorderPosition;

	/// <summary>
	/// Holds two heights: x is overwritten in Awake with the rope's starting Y and serves as the
	/// surface line, and y is the lowest Y the rope may reach.
	/// </summary>
	public Vector2 ropeBorderPosition;

	private float hookInitPosY;

	public float boatBaseSpeed;

	public float ropeBaseSpeed;

	public float boatScaleSpeed;

	public float ropeScaleSpeed;

	public float boatSpeed;

	public float ropeSpeed;

	public float scaleMultiplier;

	public int defaultWorms;

	public bool hooked;

	public bool pull;

	public GameObject rope;

	public GameObject hook;

	public Boat boat;

	public GameObject hookedObject;

	public int treasuregold;

	private float touchPos;

	private void Awake()
	{
		Instance = this;
		this.ropeBorderPosition.x = this.rope.transform.position.y;
		this.hookInitPosY = this.hook.transform.position.y;
	}

	private void Start()
	{
		// Fewer than three worms in stock are topped up to defaultWorms when the scene starts.
		if (GameInfo.charConsumables[0] < 3)
		{
			GameInfo.charConsumables[0] = this.defaultWorms;
			GameManager.Instance.UpdateWormsText();
		}
		this.InitializeSpeedAndRopeSpeed();
	}

	private void Update()
	{
		// Reeling ends once the rope is back above the surface line, and only then is the hooked
		// fish banked.
		if (this.hooked && this.rope.transform.position.y > this.ropeBorderPosition.x)
		{
			this.CatchFish();
			this.hooked = false;
		}
		if (this.pull && this.rope.transform.position.y > this.ropeBorderPosition.x)
		{
			this.hook.GetComponent<SpriteRenderer>().color = new Vector4(1f, 1f, 1f, 1f);
			this.pull = false;
		}
		// Runs before Move, so a step past a border this frame is pulled back on the next frame.
		this.FixPlayerPosition();
		// A touchPos of 0 means no input. The checks below compare it with half the screen width,
		// which uses integer division.
		if (Input.touchCount == 0)
		{
			this.touchPos = 0f;
		}
		if (Input.touchCount > 0 && !this.hooked && !this.pull)
		{
			Touch touch = Input.GetTouch(0);
			switch (touch.phase)
			{
			case TouchPhase.Began:
				this.touchPos = touch.position.x;
				break;
			case TouchPhase.Moved:
				this.touchPos = touch.position.x;
				break;
			case TouchPhase.Ended:
				this.touchPos = Vector2.zero.x;
				break;
			}
		}
		if (Screen.width / 2 < this.touchPos && !this.hooked && !this.pull)
		{
			this.Move(1);
			this.Throw(1);
			return;
		}
		if (this.touchPos != 0f && this.touchPos < Screen.width / 2 && !this.hooked && !this.pull)
		{
			this.Move(-1);
			this.Throw(1);
			return;
		}
		// With no steering input, or while hooked or pulling, the rope retracts at twice the
		// lowering speed.
		if (this.rope.transform.position.y < this.ropeBorderPosition.x || this.hooked || this.pull)
		{
			this.Throw(-2);
		}
	}

	private void Move(int direction)
	{
		float x = base.transform.position.x + direction * this.boatSpeed * Time.deltaTime;
		base.transform.position = new Vector3(x, base.transform.position.y, base.transform.position.z);
	}

	private void Throw(int direction)
	{
		float y = this.rope.transform.position.y - direction * this.ropeSpeed * Time.deltaTime;
		this.rope.transform.position = new Vector3(this.rope.transform.position.x, y, this.rope.transform.position.z);
		// The scale grows with depth below the surface line: a rope 1.5 units down with
		// scaleMultiplier 2 gets a Y scale of 3.
		float ropeLength = Mathf.Abs(-this.rope.transform.position.y + this.ropeBorderPosition.x);
		this.rope.transform.localScale = new Vector3(this.rope.transform.localScale.x, ropeLength * this.scaleMultiplier, this.rope.transform.localScale.z);
		// The hook moves twice as far as the rope, so a rope 1 unit down puts the hook 2 units
		// below its start.
		this.hook.transform.position = new Vector3(this.rope.transform.position.x, this.hookInitPosY + 2f * (this.rope.transform.position.y - this.ropeBorderPosition.x), this.rope.transform.position.z);
		// The clamp runs after the scale and hook were set, so for this frame they use the
		// unclamped depth.
		if (this.rope.transform.position.y < this.ropeBorderPosition.y)
		{
			this.rope.transform.position = new Vector3(this.rope.transform.position.x, this.ropeBorderPosition.y, this.rope.transform.position.z);
		}
	}

	public void Failure()
	{
		// A miss costs both a worm and a heart, and then the win conditions are checked again.
		GameInfo.charConsumables[0]--;
		GameInfo.Instance.SaveConsumables();
		GameManager.Instance.UpdateWormsText();
		GameManager.Instance.CheckWorms();
		this.hp--;
		this.UpdateHp();
		GameManager.Instance.CheckWinConditions();
	}

	private void FixPlayerPosition()
	{
		if (base.transform.position.x < this.playerBorderPosition.x)
		{
			base.transform.position = new Vector3(this.playerBorderPosition.x, base.transform.position.y, base.transform.position.z);
		}
		if (base.transform.position.x > this.playerBorderPosition.y)
		{
			base.transform.position = new Vector3(this.playerBorderPosition.y, base.transform.position.y, base.transform.position.z);
		}
	}

	public void CatchFish()
	{
		// Fish mass loads the boat, and mass times expValue, truncated to an int, gives the XP.
		this.boat.AddMass(this.hookedObject.GetComponent<Fish>().mass);
		AchievementsManager.AddXP((int)(this.hookedObject.GetComponent<Fish>().mass * this.hookedObject.GetComponent<Fish>().expValue));
		if (this.hookedObject.CompareTag("Fish"))
		{
			AchievementsManager.AddProgress("1", 1);
			AchievementsManager.AddProgress("2", 1);
			AchievementsManager.AddProgress("3", 1);
			AchievementsManager.AddProgress("4", 1);
			AchievementsManager.AddProgress("5", 1);
			Debug.Log("Fish caught");
		}
		GameManager.Instance.PlayOneShotCatchSound();
		Destroy(this.hookedObject);
		GameInfo.charConsumables[0]--;
		GameInfo.Instance.SaveConsumables();
		GameManager.Instance.UpdateWormsText();
		FishSpawner.Instance.currentFishes--;
		GameManager.Instance.CheckWinConditions();
	}

	private void UpdateHp()
	{
		// Nested checks hide hearts from the top down: hp 1 hides images 2 and 1, and hp 0 hides
		// all three and calls OnEnd.
		if (this.hp < 3)
		{
			this.hpImages[2].SetActive(false);
			if (this.hp < 2)
			{
				this.hpImages[1].SetActive(false);
				if (this.hp < 1)
				{
					this.hpImages[0].SetActive(false);
					GameMenu.Instance.OnEnd(false, 0, 0, -1);
				}
			}
		}
	}

	private void InitializeSpeedAndRopeSpeed()
	{
		// Speeds grow linearly with charParam: a base of 2, a scale of 0.5 and charParam 4 give 4.
		this.boatSpeed = this.boatBaseSpeed + this.boatScaleSpeed * GameInfo.charParam;
		this.ropeSpeed = this.ropeBaseSpeed + this.ropeScaleSpeed * GameInfo.charParam;
	}

	private void OnDestroy()
	{
		// The treasure gold is credited only when this controller is destroyed.
		AchievementsManager.AddGold(this.treasuregold);
	}
}
