/*
 * Shows one knowledge page at a time inside the overlay and keeps a history of visited pages.
 * Display plays KnowledgeMenu's eyelid transition around DisplayActual, which picks the home page,
 * a category list, an enemy profile, an ability page or a text article. OpenTo starts a fresh
 * history, LinkTo pushes onto it, and GoBack pops it and redisplays the previous entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KnowledgeViewport : MonoBehaviour {
    
	public List<string> history;

	public TextMesh title;
	public TextMesh category;
	public KnowledgeViewportText text;
	public StatDisplay unit_stats;

	public menuButton[] abilities;

	public manDrawer manDraw;
	public SpriteRenderer img;

	public menuButton homeButton;
	public menuButton backButton;
	public menuButton quitButton;

	public GameObject profile;
	public GameObject home;
	public GameObject profileList;

	private string[] categories = new string[] { "Enemies", "People", "Quest", "Tips", "World" };

	private KnowledgeMenu knowledgeMenuMain;

	private bool transitioning;

	private string last_displayed = string.Empty;

	void Awake() {
		knowledgeMenuMain = GetComponentInParent<KnowledgeMenu>();
		history = new List<string>();
	}

	void Update() {
		bool pressed_back = false;
		bool pressed_home = false;
		if (quitButton.ClickOff() || FInput.GetButtonDown("Cancel")) {
            KnowledgeMenu.inst.Exit();
		}
		if (backButton.ClickOff()) {
			// With nothing earlier in history, Back acts as Home.
			if (!CanGoBack()) {
				pressed_home = true;
			}
			else {
				pressed_back = true;
			}
		}
		else if (homeButton.ClickOff()) {
			pressed_home = true;
		}
		if (pressed_home) {
			LinkTo("Home");
		}
		else if (pressed_back) {
			GoBack();
		}

        // DisplayActual renames each ability slot to an ability id, so clicking a slot links to
        // that ability's page.
        foreach (menuButton m in abilities) {
            if (m.gameObject.activeSelf) {
                if (m.ClickOff()) {
                    LinkTo(m.gameObject.name);
                }
                else if (m.MouseOver()) {
                    replacementMouse.hovering = true;
                    CursorControl.hovering = true;
                }
            }
        }

    }



    private void DisplayHome() {
		// Clearing last_displayed here and in DisplayCategory means a later request for the same
		// home or category page is not refused as a repeat.
		last_displayed = string.Empty;
		profile.SetActive(false);
		profileList.SetActive(false);
		home.SetActive(true);
	}

	private void DisplayCategory(string category) {
		last_displayed = string.Empty;
		home.SetActive(false);
		profileList.SetActive(true);
		profile.SetActive(false);
		profileList.GetComponent<KnowledgeCategoryProfileList>().Configure(category);
    }

	/// <summary>
	/// Returns false without changing anything while the transition flag is set or when the name
	/// matches the page last shown. Otherwise it starts the animated swap and returns true so the
	/// caller records history.
	/// </summary>
	private bool Display(string name) {
		if (transitioning) {
			return false;
		}
		if (last_displayed.Equals(name)) {
			return false;
		}
		last_displayed = name;
        StartCoroutine(DisplayRtn(name));
        return true;
	}
	
	private IEnumerator DisplayRtn(string name) {
		
		yield return StartCoroutine(knowledgeMenuMain.Transition());

		yield return new WaitForSeconds(0.06f);

		DisplayActual(name);

		yield return 1;
		yield return 1;
		
		yield return StartCoroutine(knowledgeMenuMain.Transition(false));

	}

	/// <summary>
	/// Used when the menu opens: shows the page immediately and appends it to history, skipping the
	/// transition.
	/// </summary>
	public bool DisplayInstantly(string name) {
		history.Add(name);
		return DisplayActual(name);
	}

	private bool DisplayActual(string name) {

		if (name.ToLower() == "home") {
			DisplayHome();
			return true;
		}

		if (name.Contains("Category:")) {
			name = name.Replace("Category:", string.Empty);
			DisplayCategory(name);
			return true;
		}

		profile.SetActive(true);
		profileList.SetActive(false);
		home.SetActive(false);

		unit_stats.gameObject.SetActive(false);

		// TextMeshPro margins run left, top, right, bottom, so y is the top margin. It is reset to
		// 0 here and raised to 24 only when the stats panel is shown.
		Vector4 text_margin = text.GetComponent<TMPro.TextMeshPro>().margin;
		text_margin.y = 0;
		text.GetComponent<TMPro.TextMeshPro>().margin = text_margin;

		img.gameObject.SetActive(false);
		manDraw.gameObject.SetActive(false);

		EnemyTypeInfo info = EnemyTypeInfo.GetInfo(name);
        ability abil = ability.GetAbility(name.ToLower());

        if (info != null) {
			category.text = "ENEMIES";
			title.text = info.name.ToUpper();
			text.SetText(info.profile);
			unit_stats.SetStats(info.MakeMan());
			unit_stats.gameObject.SetActive(true);
			text_margin.y = 24;
			text.GetComponent<TMPro.TextMeshPro>().margin = text_margin;
			int bud;
			// Slots beyond the enemy's ability count are hidden. An id that doesn't resolve still
			// gets a slot, with no sprite and no hover text.
			for (bud = 0; bud < abilities.Length; bud++) {
				abilities[bud].GetComponent<menuMouseOver>().enabled = false;
				if (info.abilities != null && info.abilities.Length > bud) {
					abilities[bud].gameObject.SetActive(true);
					abilities[bud].gameObject.name = info.abilities[bud];
					ability ab = ability.GetAbility(info.abilities[bud]);
					if (ab != null) {
						abilities[bud].GetComponent<SpriteRenderer>().sprite = ab.GetSprite();
						abilities[bud].GetComponent<menuMouseOver>().enabled = true;
						abilities[bud].GetComponent<menuMouseOver>().defaultText = ab.name;
					}
					else {
						abilities[bud].GetComponent<SpriteRenderer>().sprite = null;
					}
				}
				else {
					abilities[bud].gameObject.SetActive(false);
				}
			}
			man man = info.MakeMan();
			if (info.mobName != null && info.mobName.Length > 1) {
				img.gameObject.SetActive(true);
				img.sprite = mobTools.GetSprite(info.mobName);
			}
			else {
				manDraw.gameObject.SetActive(true);
				manDraw.SetMan(man);
			}
            return true;
        } else if (abil != null) {
            title.text = abil.name.ToUpper();
            category.text = "ABILITIES";
            img.sprite = abil.GetSprite();
            img.gameObject.SetActive(true);
            string full = GetFullTextForAbility(abil);
            text.SetText(full);
        }

        else {
			// Categories are searched in array order and the first article found wins, so a name
			// under both People and World shows as People. The sprite at the same path may be
			// absent, which leaves img with a null sprite.
			for (int x = 0; x < categories.Length; x++) {
				TextAsset ta = Resources.Load<TextAsset>("Knowledge/" + categories[x] + "/" + name);
				if (ta != null && ta.text != null) {
					title.text = name.ToUpper();
					category.text = categories[x];
					text.SetText(ta.text);
					unit_stats.gameObject.SetActive(false);
                    Sprite image = Resources.Load<Sprite>("Knowledge/" + categories[x] + "/" + name);
					img.sprite = image;
					img.gameObject.SetActive(true);
                    return true;
				}
			}
		}
        return false;
	}

	public void OpenTo(string name) {
		bool displayed = Display(name);
		if (displayed) {
			history.Clear();
			history.Add(name);
		}
	}

	public void LinkTo(string name) {
		bool displayed = Display(name);
		if (displayed) {
			history.Add(name);
		}
	}

	public bool CanGoBack() {
		return history.Count > 1;
	}

	/// <summary>
	/// Pops the current page and redisplays the new top without pushing it again.
	/// </summary>
	public void GoBack() {
		if (!CanGoBack()) {
			return;
		}
		history.RemoveAt(history.Count - 1);
		Display(history[history.Count - 1]);
	}

    /// <summary>
    /// Flattens the description onto one line. Each newline followed by a space becomes a single
    /// space first, so "Hits\n twice" becomes "Hits twice". The Abilities/&lt;lowercase name&gt;
    /// text asset, when one exists, is then appended on a new line.
    /// </summary>
    public static string GetFullTextForAbility(ability ab) {
        TextAsset ta = Resources.Load<TextAsset>("Abilities/" + ab.name.ToLower());
        string ret = ab.description.Replace("\n ", " ").Replace("\n", " ");
        if (ta != null && ta.text != null) {
            string full = ta.text;
            ret = ret + "\n" + full;
        }
        return ret;
    }

}
