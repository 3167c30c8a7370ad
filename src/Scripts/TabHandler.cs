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
			InputField component = _currentControl.GetComponent<InputField>();
			if ((bool)component)
			{
				component.Select();
				component.ActivateInputField();
			}
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Tab) && _eventSystem.currentSelectedGameObject != null && _eventSystem.currentSelectedGameObject.GetComponent<Selectable>() != null)
		{
			_currentControl = _eventSystem.currentSelectedGameObject;
			if (_currentControl.name == "InputField")
			{
				_currentControl = _currentControl.transform.parent.gameObject;
			}
			GameObject gameObject = findNextSibling();
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				gameObject = findPreviousSibling();
			}
			if ((bool)gameObject)
			{
				_currentControl = gameObject;
				if (gameObject.name.StartsWith("uidd"))
				{
					gameObject = gameObject.GetComponent<RectTransform>().Find("InputField").gameObject;
				}
				_eventSystem.SetSelectedGameObject(gameObject);
				InputField component = gameObject.GetComponent<InputField>();
				if ((bool)component)
				{
					component.Select();
					component.ActivateInputField();
				}
			}
		}
	}

	private GameObject findNextSibling()
	{
		for (int i = 0; i < _childs.Count; i++)
		{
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
		int num = _childs.Count - 1;
		while (num >= 0)
		{
			if (_childs[num].name == _currentControl.name)
			{
				if (num > 0)
				{
					return _childs[num - 1];
				}
				return _childs[_childs.Count - 1];
			}
			num--;
		}
		return null;
	}
}
