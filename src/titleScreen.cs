using UnityEngine;

/// <summary>
/// The legacy title's steps, shown one at a time: the save selector, then the hero creator. The
/// steps hand over the chosen slot and hero; Next after the last step starts a new game with them.
/// </summary>
public class titleScreen : MonoBehaviour
{
	static titleScreen inst;

	public GameObject[] steps;

	int step;
	int saveIndex;
	man hero;

	void Awake()
	{
		inst = this;
	}

	// After every Awake, so a selector's own Awake cannot turn its input back off.
	void Start()
	{
		step = 0;
		Show();
	}

	public static void GiveSaveIndex(int i)
	{
		inst.saveIndex = i;
	}

	public static void GiveMan(man m)
	{
		inst.hero = m;
	}

	public static void Next()
	{
		inst.step++;
		if (inst.step < inst.steps.Length)
		{
			inst.Show();
			return;
		}

		// The world seed comes from the clock, as for the default save.
		currentGame.NewGame(inst.hero, System.DateTime.Now.Millisecond, inst.saveIndex);
	}

	/// <summary>
	/// Activates only the current step, and turns on the input of a save selector in it, which
	/// starts with its input off.
	/// </summary>
	void Show()
	{
		for (int i = 0; i < steps.Length; i++)
		{
			steps[i].SetActive(i == step);
		}

		saveSelector selector = steps[step].GetComponentInChildren<saveSelector>();
		if (selector != null)
		{
			selector.enabled = true;
		}
	}
}
