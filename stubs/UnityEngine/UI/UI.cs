// Stand-in for UnityEngine.UI (Graphic, Image, RawImage, Text, Button, Dropdown, InputField): components holding
// what the game sets and reads (texts, colours, fill amounts, options); nothing is drawn and no pointer events are
// raised.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		static Material defaultMaterial;

		public Color color = Color.white;
		Material materialValue;

		// The material set here, else the UI's shared default material.
		public virtual Material material
		{
			get { return materialValue ?? (defaultMaterial ??= new Material("Default UI Material")); }
			set { materialValue = value; }
		}
		public virtual Material materialForRendering { get { return material; } }
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		string value = "";

		public string text { get { return value; } set { this.value = value ?? ""; } }
	}

	public class Button : MonoBehaviour
	{
		// The calls that a click on the button makes.
		public class ButtonClickedEvent
		{
			readonly List<System.Action> calls = new List<System.Action>();

			public void AddListener(System.Action call) { calls.Add(call); }
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : MonoBehaviour
	{
		string value = "";

		public string text { get { return value; } set { this.value = value ?? ""; } }
	}

	public class Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public string text;

			public OptionData(string text) { this.text = text; }
		}

		List<OptionData> optionList = new List<OptionData>();
		int valueIndex;

		// The Text that shows the chosen option; Unity's dropdown keeps it up to date.
		public Text captionText;

		public List<OptionData> options
		{
			get { return optionList; }
			set { optionList = value; RefreshShownValue(); }
		}

		// The chosen option's index, kept within the options, as Unity's.
		public int value
		{
			get { return valueIndex; }
			set
			{
				if (value == valueIndex || optionList.Count == 0) return;
				valueIndex = Mathf.Clamp(value, 0, optionList.Count - 1);
				RefreshShownValue();
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = optionList.Count > 0 ? optionList[Mathf.Clamp(valueIndex, 0, optionList.Count - 1)].text ?? "" : "";
		}

		// Closes the option list; no list is shown here.
		public void Hide() { }
	}
}
