/*
 * Draws one class tile of the tree and the lines to its upgrade tiles. SetJob fills the tile with
 * a randomly generated unit of the given job. AddLink adds a line per upgrade, and each frame
 * Update fades a line up while either end is hovered and redraws it between the two buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassTree_ClassRep : MonoBehaviour {
	public partyMenuChar pmc; //for the sprite saystem
	public menuButton mb; //p just for making it unclickable, but also how it knows if you're hovering over it

	public LineRenderer initial_link;
	public List<LineRenderer> link_lines = new List<LineRenderer>();
	public fjob myJob;

	/// <summary>
	/// Parallel to link_lines: links[i] is the tile that link_lines[i] is drawn to, so AddLink must
	/// add to both lists.
	/// </summary>
	public List<ClassTree_ClassRep> links = new List<ClassTree_ClassRep>();

	private Vector3 disp = new Vector3(-2, -16, 50);

	public bool Highlighting(){
		return mb.MouseOver();
	}

	void Awake(){
		initial_link.enabled = false;
	}

	public void SetJob(fjob job){
		myJob = job;
		man baseMan = new man();
		baseMan.GenerateRandom = true;
		baseMan.jobType = job;
		baseMan.KickStart();
		pmc.SetMan(baseMan);
		pmc.level.gameObject.SetActive(false);
		TeamDrafter_UnitInfo.ConfigureClassButton(job, mb, false);
	}

	void Update(){
		for(int i = 0; i < links.Count; i++){
			Color c = link_lines[i].startColor;
			// Alpha eases toward 1 while hovered and toward 0.05 otherwise, covering about 4/60 of
			// the gap each frame at 60 fps.
			if(Highlighting() || links[i].Highlighting()){
				c.a = Mathf.Lerp(c.a, 1f, Time.deltaTime * 4f);
			}else{
				c.a = Mathf.Lerp(c.a, 0.05f, Time.deltaTime * 4f);
			}
			link_lines[i].startColor = c;
			link_lines[i].endColor = c;
			link_lines[i].SetPositions(new Vector3[]{links[i].mb.transform.position + disp, mb.transform.position + disp});
		}
	}

	public void AddLink(ClassTree_ClassRep upgrade){
		// The first link reuses initial_link, which Awake disabled, and turns it on; later links
		// are clones of it.
		if(link_lines.Count == 0){
			link_lines.Add(initial_link);
			initial_link.enabled = true;
		}else{
			link_lines.Add(Instantiate(initial_link).GetComponent<LineRenderer>());
		}
		links.Add(upgrade);
	}

}
