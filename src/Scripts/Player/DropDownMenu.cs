using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// A uGUI drop-down list: the label shows the selected option; Open (the drop-down's button)
// lists the options as copies of a row template, and picking a row selects it and raises onChange.
public class DropDownMenu : MonoBehaviour {
	public Text label;
	public Button optionTemplate; // a row of the open list (inactive); its Text shows the option
	public UnityEvent onChange = new UnityEvent();

	List<DropDownOption> _options = new List<DropDownOption>();
	readonly List<Button> _rows = new List<Button>();
	int _selectedIndex = -1;

	public int selectedIndex {
		get { return _selectedIndex; }
		set {
			_selectedIndex = value;
			if (label) label.text = value >= 0 && value < _options.Count ? _options[value].text : string.Empty;
		}
	}

	public object value {
		get { return _selectedIndex >= 0 && _selectedIndex < _options.Count ? _options[_selectedIndex].value : null; }
	}

	public void SetOptions(List<DropDownOption> options) {
		Close();
		_options = options;
		selectedIndex = Mathf.Min(_selectedIndex, options.Count - 1);
	}

	public void Open() {
		Close();
		for (int i = 0; i < _options.Count; i++) {
			Button row = (Button)Instantiate(optionTemplate);
			row.transform.SetParent(optionTemplate.transform.parent, false);
			row.gameObject.SetActive(true);
			row.GetComponentInChildren<Text>().text = _options[i].text;
			int index = i;
			row.onClick.AddListener(() => Select(index));
			_rows.Add(row);
		}
	}

	void Select(int index) {
		Close();
		selectedIndex = index;
		onChange.Invoke();
	}

	void Close() {
		for (int i = 0; i < _rows.Count; i++)
			Destroy(_rows[i].gameObject);
		_rows.Clear();
	}
}
