/*
 * Types a string one character at a time into whichever TextMesh, TextMeshPro or UI Text sits on
 * the same object, with optional talk sounds. SetText restarts the reveal. RunAhead first builds
 * the full text word by word and turns the last space into a line break whenever the renderer
 * grows wider than bound. SetTextRoutine then reveals the text by wrapping the unrevealed tail in
 * a transparent colour tag, so the layout never shifts. Sigian mode trails the reveal with
 * coloured bars and pads the text to fit them. Update handles sound timing and lets a key finish
 * the reveal instantly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class readOut : MonoBehaviour{
	[TextArea(3,10)]
	public string text;

	/// <summary>
	/// Base delay per character in milliseconds; SetText divides it by speed into
	/// scaledTimePerCharMS.
	/// </summary>
	public float timePerCharMS = 100;
	public float timeBetweenSayMS = 200;
	
	public bool sayLetters;
	
	string currentText = string.Empty;
	
	int currentChar;

	public AudioClip talkSound;
	public string talkSoundString = string.Empty;
	public float talkVolume = 0.6f;
	public float pitchMin = 1, pitchMax = 1.1f;

	float timer;
	float sayTimer;
	public bool done;
	
	/// <summary>
	/// Maximum rendered width before RunAhead inserts a line break.
	/// </summary>
	public float bound = 1000;
    
    public bool canSkip = true;
	
	public bool finishWithAnyKey;
    public bool instantFinish;
    
    public bool sigian;

	/// <summary>
	/// Bars that trail a sigian reveal, clamped by SetText to the text length.
	/// </summary>
	int numSigRC = 10;
	
	void Awake(){
		tm = GetComponent<TextMesh>();
        uiText = GetComponent<Text>();
        tmp = GetComponent<TextMeshPro>();
	}
	
	public void SetTimePerChar(float f){
		timePerCharMS = f;
		scaledTimePerCharMS = f;
	}
	
	string lastSet = string.Empty;

	TextMesh tm;
    TextMeshPro tmp;

	
	public bool isRunningAhead;

    Text uiText;
	
	void Start(){
		scaledTimePerCharMS = timePerCharMS;
		if(GetComponent<AudioSource>() != null){
			GetComponent<AudioSource>().spatialBlend = 0;
			GetComponent<AudioSource>().outputAudioMixerGroup = tools.SFXMixerGroup();
		}
		if(sayLetters && GetComponent<AudioSource>() == null)
			sayLetters = false;
		
		// A placeholder that differs from text, so the SetText below is not treated as a repeat.
		lastSet = "arbitrarything";
		SetText(text);
	}
	
	static readonly int numSigianReadoutCharacters = 10;
	/// <summary>
	/// Shows the first visibleChars characters and keeps the rest inside a transparent colour tag,
	/// so ("hello", 2) gives he&lt;color=#ffffff00&gt;llo&lt;/color&gt;; visibleChars must lie
	/// between zero and the length.
	/// </summary>
	public static string RichTextSubstring(string s, int visibleChars, bool sigian = false, int numSigRC = -1){
		if(numSigRC < 0)
			numSigRC = numSigianReadoutCharacters;
		// The last numSigRC visible characters become bars, with spaces kept as spaces. The bars
		// fade from white toward a red tint and have a one-in-five chance of turning yellow. Text
		// before the bars gets rare tinted characters.
		if(sigian){
			
			var actualNumSigRC = numSigRC;
			if(actualNumSigRC > visibleChars)
				actualNumSigRC = visibleChars;
			
			int startSig = visibleChars - actualNumSigRC;
			
			var text_before_sigian = s.Substring(0, visibleChars - actualNumSigRC);
			
			var message_color_jen_messed_up = string.Empty;
			
			var beforeSigchars = text_before_sigian.ToCharArray();
			
			var byz = ColorUtility.ToHtmlStringRGBA(Color.yellow);
			for(int i = 0; i < text_before_sigian.Length; i++){
				// The chance is divided by the length, so on average about 0.15 characters are
				// tinted per call whatever the length.
				if(Random.Range(0.0f, 1.0f) < 0.15f / text_before_sigian.Length){
					var c = Color.Lerp(new Color(0.85f, 0.81f, 0.4f, 0.8f), new Color(1, 1, 1, 0.8f), Random.Range(0.0f, 1.0f));
					message_color_jen_messed_up += "<color=#"+ ColorUtility.ToHtmlStringRGBA(c)+">";
					for(int q = 0, count = Random.Range(1, 1); q < count; q++){
						if(i + q < text_before_sigian.Length){
							message_color_jen_messed_up += beforeSigchars[i + q];
							if(q > 0)
								i++;
						}
					}
					message_color_jen_messed_up += "</color>";
				}else{
					message_color_jen_messed_up += beforeSigchars[i];
				}
			}
			
			
			var sigmessage_big = string.Empty;
			var sigchars = s.ToCharArray();
			
			for(int i = 0; i < actualNumSigRC; i++){
				// The first bar gets weight 1, which is pure white, and later bars move toward the
				// red tint; with 10 bars the last one has weight 0.1.
				var eachColor = Color.Lerp(new Color(0.75f, 0.11f, 0.4f, 0.8f), new Color(1, 1, 1, 0.8f), (actualNumSigRC - i) / (float)actualNumSigRC);
				if(Random.Range(0.0f, 1.0f) < 0.2f)
					eachColor = Color.yellow;
				var hexColor = ColorUtility.ToHtmlStringRGBA(eachColor);
				sigmessage_big += "<color=#" + hexColor + ">";
				if(sigchars[startSig + i] == ' ')
					sigmessage_big += " ";
				else
					sigmessage_big += "|";
				sigmessage_big += "</color>";
			}
			
			var invisible_part = s.Substring(visibleChars, s.Length - visibleChars);
			
			var final = message_color_jen_messed_up + sigmessage_big + "<color=#ffffff00>" + invisible_part + "</color>";
			
			return final;
		}else{
			var s_visible = s.Substring(0, visibleChars);
			var s_not_visible = s.Substring(visibleChars, s.Length - visibleChars);
			var fixedString = s_visible + "<color=#ffffff00>" + s_not_visible + "</color>";
			return fixedString;
		}
	}
	/// <summary>
	/// Writes to every text component found in Awake, so any combination of them is kept in step.
	/// </summary>
	void Set(string s){
        if (tm != null)
            tm.text = s;
        if (tmp != null)
            tmp.text = s;
        if (uiText != null)
            uiText.text = s;
	}
	
	/// <summary>
	/// Plays the clip, or the resource sound if its name is longer than one character, and then
	/// resets sayTimer so it plays at most once per timeBetweenSayMS.
	/// </summary>
	void SaySound(){
		if(talkSound != null || talkSoundString.Length > 1){
			if(sayTimer < 0){
				if(talkSound != null){
					if(GetComponent<AudioSource>() != null){
						GetComponent<AudioSource>().PlayOneShot(talkSound);
					}else{
						soundPlayer.PlayClip(talkSound);
					}
				}else{
					soundPlayer.PlayFromResources(talkSoundString, talkVolume, Random.Range(pitchMin, pitchMax));
				}
				sayTimer = timeBetweenSayMS/1000;
			}
		}
	}
	
	float scaledTimePerCharMS = 100;
	
	/// <summary>
	/// Reveals one character each time charTimer runs out and adds the scaled delay back. While
	/// waiting, i steps back and the frame yields, so the same character is retried. With
	/// instantFinish the timing is skipped and three characters are revealed per frame.
	/// </summary>
	IEnumerator SetTextRoutine(string tex, float speed = 1){
		sayTimer = timeBetweenSayMS / 1000 * 0.3f;
		
		currentText = string.Empty;
		
		currentCharInSetText = 0;
		
		// RunAhead fills total with line breaks; with doNotRunAhead the text is used as it is.
		if(!doNotRunAhead)
			yield return StartCoroutine(RunAhead(tex));
		else{
			total = tex;
		}
		int superfastCounter = 3;
		
		float charTimer = 0;
		
		for(int i = 0; i < tex.Length; i++){
            if (!instantFinish)
            {
                if (charTimer > 0)
                {
                    i--;
                    yield return 1;
                    charTimer -= Time.deltaTime;
                    continue;
                }
                charTimer += (scaledTimePerCharMS / 1000);
            }
            currentCharInSetText++;
            // Reveals from total rather than tex; both have the same length because each line
            // break replaces one space.
            Set(RichTextSubstring(total, currentCharInSetText, sigian, numSigRC));

            if (instantFinish)
            {
                superfastCounter--;
                if (superfastCounter <= 0)
                {
                    yield return 1;
                    superfastCounter = 3;
                }
            }
        }
		
		done = true;
        instantFinish = false;
        yield break;
	}
	
	IEnumerator TalkSounds(){
		while(currentCharInSetText < total.Length){
			if(talkSound != null)
				if(sayTimer < 0){
					if(GetComponent<AudioSource>() != null){
						GetComponent<AudioSource>().PlayOneShot(talkSound);
					}else{
						soundPlayer.PlayClip(talkSound);
					}
				}
			yield return new WaitForSeconds(timeBetweenSayMS/1000);
		}
	}

	/// <summary>
	/// Rebuilds the hidden text one word per frame, so the renderer bounds reflect the partial
	/// text. When the width exceeds bound, the last space becomes a newline before the next word is
	/// added. Empty words from repeated spaces are added without waiting a frame.
	/// </summary>
	IEnumerator RunAhead(string tex){
		isRunningAhead = true;
		string[] words = tex.Split(' ');
		
		total = words[0];
		Set(RichTextSubstring(total, 0, sigian, numSigRC));
		
        Renderer r = GetComponent<Renderer>();
		for(int i = 1; i < words.Length; i ++){
			if(words[i].Length > 0 && words[i] != " "){
				yield return 1;
			}
			
			if(r != null){
				if(r.bounds.max.x - r.bounds.min.x > bound){
					NewLineLastSpace();
					yield return 1;
				}
			}
			
			total += " " + words[i];
            Set(RichTextSubstring(total, currentCharInSetText, sigian));
        }
		// A final check covers the width after the last word.
		if(r != null)
			if(r.bounds.max.x - r.bounds.min.x > bound){
				NewLineLastSpace();
				yield return 1;
			}
		isRunningAhead = false;
	}
	
	bool skipUpdate;
    private void OnEnable()
    {
        StopAllCoroutines();
        var ls = lastSet;
        lastSet = string.Empty;
        SetText(ls);
        
    }

    public bool doNotRunAhead;
	Coroutine currentRoutine;

	/// <summary>
	/// Does nothing on an inactive object, and repeating the last text only marks it done unless
	/// noCancel is set. In sigian mode one space plus one per bar is appended, so "hi" with two
	/// bars becomes five characters and the bars can run past the real text.
	/// </summary>
	public void SetText(string tex, float speed = 1, bool noCancel = false){
        if (!gameObject.activeInHierarchy)
            return;
		if(tex == lastSet && !noCancel){
			done = true;
			return;
		}
        if (sigian)
        {
            numSigRC = numSigianReadoutCharacters;
            if (numSigRC > tex.Length)
                numSigRC = tex.Length;
            tex += " ";
            for (int i = 0; i < numSigRC; i ++)
                tex += " ";
            
        }
		// The next Update returns early, which skips its key check and sound timing for that
		// frame.
		skipUpdate = true;
		StopAllCoroutines();
		lastSet = tex;
		text = tex;
		
		currentText = string.Empty;
		timer = 0;
		done = false;
		
		scaledTimePerCharMS = timePerCharMS/speed;
		
		currentRoutine = StartCoroutine(SetTextRoutine(tex, speed));
        instantFinish = false;
	}

	/// <summary>
	/// Shows the whole text at once with no reveal or line breaking. Storing it as lastSet makes a
	/// following SetText with the same text just mark it done.
	/// </summary>
	public void SetInstantText(string tex){
		StopAllCoroutines();
		
		text = tex;
		
		currentText = tex;
		lastSet = text;
		
		if(currentText != tex)
			GetComponent<AudioSource>().PlayOneShot(talkSound);
		
		Set(tex);
		
		timer = 0;
		done = true;
	}

	int currentCharInSetText;

	string total;

	/// <summary>
	/// sayTimer drops by the frame time here and again while text is still appearing, so talk
	/// sounds come twice as often during a reveal.
	/// </summary>
	void Update(){
		if(skipUpdate){
			skipUpdate = false;
			return;
		}
		
		sayTimer -= Time.deltaTime;
		
		if(finishWithAnyKey)
			if(fgm.CutsceneKeyDown())
				if(canSkip)
					instantFinish = true;
		
		// Finished sigian text is rebuilt every frame, which rerolls its random tints.
		if(sigian && done)
			Set (RichTextSubstring(text, text.Length, sigian, numSigRC));
				
		if(!done && currentText != text){
			sayTimer -= Time.deltaTime;
			if(sayTimer < 0)
				SaySound();
		}
			
		if(done)
			sayTimer = timeBetweenSayMS/1000;
	}
	
	/// <summary>
	/// Replaces the last space in total with a newline. If there is no space to break at, it marks
	/// the reveal done and clears text.
	/// </summary>
	void NewLineLastSpace(){
		var myChars = total.ToCharArray();
		for(int i = myChars.Length - 1; i >= 0 ; i--){
			if(myChars[i] == ' '){
				myChars[i] = ('\n');
				total = new string(myChars);
				return;
			}
		}
		done = true;
		text = string.Empty;
		Debug.Log("error, cannot linebreak and retain bounds");
	}
}
