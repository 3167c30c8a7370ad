/*
 * Moves keyboard focus through an ordered list of UI objects on Tab, backwards while either Shift
 * key is held, wrapping at both ends. Start selects the first entry. Update takes the
 * EventSystem's current selection, looks up its neighbour in the list by name, selects it, and
 * activates it if it has an InputField.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabHandler : MonoBehaviour
{
	private EventSystem _eventSystem;

	private GameObject _currentControl;

	public List<GameObject> _childs;

	public void setFocus(GameObject controlToFocus)
	{
		_currentControl = controlToFocus;
	}

	public void Start()
	{
		_eventSystem = EventSystem.current;
		_currentControl = null;
		if (_childs.Count > 0)
		{
			_currentControl = _childs[0];
			_eventSystem.SetSelectedGameObject(_currentControl);
			InputField inputField = _currentControl.GetComponent<InputField>();
			if (inputField)
			{
				inputField.Select();
				inputField.ActivateInputField();
			}
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Tab) && _eventSystem.currentSelectedGameObject != null && _eventSystem.currentSelectedGameObject.GetComponent<Selectable>() != null)
		{
			_currentControl = _eventSystem.currentSelectedGameObject;
			// An object named InputField is treated as the inner field of a composite entry, so
			// its parent's name is the one looked up in the list.
			if (_currentControl.name == "InputField")
			{
				_currentControl = _currentControl.transform.parent.gameObject;
			}
			GameObject nextControl = findNextSibling();
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				nextControl = findPreviousSibling();
			}
			if (nextControl)
			{
				_currentControl = nextControl;
				// For entries whose name starts with uidd, focus goes to their InputField child,
				// while the entry itself stays the tracked control.
				if (nextControl.name.StartsWith("uidd"))
				{
					nextControl = nextControl.GetComponent<RectTransform>().Find("InputField").gameObject;
				}
				_eventSystem.SetSelectedGameObject(nextControl);
				InputField inputField = nextControl.GetComponent<InputField>();
				if (inputField)
				{
					inputField.Select();
					inputField.ActivateInputField();
				}
			}
		}
	}

	private GameObject findNextSibling()
	{
		for (int i = 0; i < _childs.Count; i++)
		{
			// Entries are matched by name, and the last entry wraps to the first: with three
			// entries and a match at index 2, index 0 is returned. No match returns null, which
			// leaves focus unchanged.
			if (_childs[i].name == _currentControl.name)
			{
				if (i < _childs.Count - 1)
				{
					return _childs[i + 1];
				}
				return _childs[0];
			}
		}
		return null;
	}

	private GameObject findPreviousSibling()
	{
		int i = _childs.Count - 1;
		while (i >= 0)
		{
			if (_childs[i].name == _currentControl.name)
			{
				if (i > 0)
				{
					return _childs[i - 1];
				}
				return _childs[_childs.Count - 1];
			}
			i--;
		}
		return null;
	}
}
