/*
 * Searchable drop-down. Each user edit of the text field POSTs the trimmed, URL-escaped text to
 * serviceURI + "/Search/", and the JSON reply fills a scroll list with one option button per
 * result, 30 units apart. Clicking a row stores its id and description, hides the list and raises
 * OnValueChanged. The _notupdate flag swallows the change event raised when the code itself sets
 * the text, and Down arrow moves focus into the list. Init runs lazily from the public accessors.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDropDownSearch : MonoBehaviour
{
	public delegate void onValueChanged(int id);

	public GameObject dropDownOption;

	public string placeHolder;

	public string serviceURI;

	private bool _isColapsed = true;

	private int _selectedId = -1;

	private InputField _inputField;

	private Text _placeHolder;

	private RectTransform _scrollView;

	private RectTransform _content;

	private Scrollbar _scrollbarVertical;

	private RESTAccess _restAccess;

	private dropDownListResult _dropDownListResult;

	private List<GameObject> _rows;

	private bool _notupdate;

	private string _selectedDescription;

	private bool _downPressed;

	private bool _activeDown;

	public event onValueChanged OnValueChanged;

	/// <summary>
	/// Finds children by fixed paths and wires the field's listeners; a missing path or MainScreen
	/// object makes the lookups throw. Each public method guards it with the _inputField null
	/// check, so it runs once.
	/// </summary>
	private void Init()
	{
		_inputField = transform.Find("InputField").GetComponent<InputField>();
		_placeHolder = transform.Find("InputField/Placeholder").GetComponent<Text>();
		_scrollView = transform.Find("ScrollView").GetComponent<RectTransform>();
		_content = transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>();
		_scrollbarVertical = transform.Find("ScrollView/ScrollbarVertical").GetComponent<Scrollbar>();
		_inputField.onValueChanged.AddListener(delegate
		{
			InputValueChanged();
		});
		_inputField.onEndEdit.AddListener(delegate
		{
			InputEndEdit();
		});
		_placeHolder.text = placeHolder;
		_scrollView.gameObject.SetActive(false);
		_isColapsed = true;
		_restAccess = GameObject.Find("MainScreen").GetComponent<RESTAccess>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.DownArrow) && !_downPressed && _inputField.isFocused && _inputField.IsInteractable())
		{
			_downPressed = true;
		}
		if (Input.GetKeyUp(KeyCode.DownArrow) && _downPressed && _inputField.isFocused && _inputField.IsInteractable())
		{
			_downPressed = false;
			if (_rows != null && _rows.Count > 0)
			{
				// Selecting a row takes focus from the field and ends its edit, so _activeDown
				// makes the next InputEndEdit skip collapsing the list this once.
				_activeDown = true;
				_scrollbarVertical.value = 1f;
				_rows[0].GetComponent<Button>().Select();
			}
		}
	}

	private void InputValueChanged()
	{
		// A code-driven text change consumes the flag here. A user edit instead clears the current
		// selection and runs a new search.
		if (!_notupdate)
		{
			_selectedDescription = string.Empty;
			_selectedId = -1;
			Populate();
		}
		else
		{
			_notupdate = false;
		}
	}

	private void InputEndEdit()
	{
		if (!_activeDown)
		{
			// Leaving the field while the list is open restores the last chosen description (empty
			// if none) and hides the list after a 0.1 s delay rather than at once.
			if (!_isColapsed)
			{
				_notupdate = true;
				_inputField.text = _selectedDescription;
				StartCoroutine(endControl());
			}
		}
		else
		{
			_activeDown = false;
		}
	}

	private void Populate()
	{
		string text = _inputField.text;
		if (text == string.Empty)
		{
			_isColapsed = true;
			_selectedId = -1;
			_selectedDescription = null;
			_scrollView.gameObject.SetActive(false);
			DestroyRows();
		}
		else
		{
			// Spaces end up as %20 rather than +, so "red car" becomes red%20car in the path.
			text = WWW.EscapeURL(text.Trim()).Replace("+", "%20");
			_restAccess.POST(serviceURI + "/Search/" + text, null, GotDataOk, GotDataError);
		}
	}

	private void GotDataOk(string results)
	{
		_dropDownListResult = JsonConvert.DeserializeObject<dropDownListResult>(results);
		if (_dropDownListResult.ErrorCode == 0 && _dropDownListResult.opciones != null)
		{
			DestroyRows();
			int count = _dropDownListResult.opciones.Count;
			// Content height is 30 per option, matching the row spacing in AddRow; for example, 4
			// results give a height of 120.
			_content.sizeDelta = new Vector2(_content.sizeDelta.x, count * 30);
			for (int i = 0; i < _dropDownListResult.opciones.Count; i++)
			{
				AddRow(i, _dropDownListResult.opciones[i].id, _dropDownListResult.opciones[i].codigo, _dropDownListResult.opciones[i].descripcion);
			}
			_scrollView.gameObject.SetActive(true);
			_isColapsed = false;
		}
	}

	private void GotDataError(string results)
	{
		Debug.Log(results);
	}

	private void AddRow(int i, int id, string codigo, string descripcion)
	{
		GameObject row = Object.Instantiate(dropDownOption);
		row.transform.SetParent(_content);
		row.transform.localScale = new Vector3(1f, 1f, 1f);
		RectTransform rt = row.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(0f, -30 * i);
		rt.offsetMax = new Vector2(0f, rt.offsetMax.y);
		Text lblDescripcion = rt.Find("Text").GetComponent<Text>();
		lblDescripcion.text = descripcion;
		int index = i;
		int idReg = id;
		Button btnOption = rt.GetComponent<Button>();
		btnOption.onClick.AddListener(delegate
		{
			btnOptionSelected(index, idReg);
		});
		_rows.Add(row);
	}

	private void btnOptionSelected(int index, int id)
	{
		_notupdate = true;
		_inputField.text = _dropDownListResult.opciones[index].descripcion;
		_notupdate = false;
		_selectedId = _dropDownListResult.opciones[index].id;
		_selectedDescription = _dropDownListResult.opciones[index].descripcion;
		_isColapsed = true;
		_scrollView.gameObject.SetActive(false);
		if (this.OnValueChanged != null)
		{
			this.OnValueChanged(_selectedId);
		}
	}

	/// <summary>
	/// Old rows are removed at once, before new ones are added in the same frame. The first call
	/// only creates the list, which AddRow needs, so it must run before any AddRow.
	/// </summary>
	private void DestroyRows()
	{
		if (_rows != null)
		{
			for (int i = 0; i < _rows.Count; i++)
			{
				Object.DestroyImmediate(_rows[i]);
			}
			_rows.Clear();
		}
		else
		{
			_rows = new List<GameObject>();
		}
	}

	private IEnumerator endControl()
	{
		yield return new WaitForSeconds(0.1f);
		_scrollView.gameObject.SetActive(false);
		_isColapsed = true;
	}

	public void setText(string texto)
	{
		// The flag swallows the change event raised by the assignment, so no search runs; the
		// given text becomes the selected description, while the id is left unchanged.
		_notupdate = true;
		_selectedDescription = texto;
		if (_inputField == null)
		{
			Init();
		}
		_inputField.text = texto;
		_notupdate = false;
	}

	public void setId(int id)
	{
		if (_inputField == null)
		{
			Init();
		}
		_selectedId = id;
	}

	public string getText()
	{
		if (_inputField == null)
		{
			Init();
		}
		// Returns the last chosen or set description, not the typed text, which can differ while
		// the user is still searching.
		return _selectedDescription;
	}

	public int getId()
	{
		if (_inputField == null)
		{
			Init();
		}
		return _selectedId;
	}

	public void setInteractable()
	{
		if (_inputField == null)
		{
			Init();
		}
		_inputField.interactable = true;
	}

	public void setNotInteractable()
	{
		if (_inputField == null)
		{
			Init();
		}
		_inputField.interactable = false;
	}

	public void Select()
	{
		if (_inputField == null)
		{
			Init();
		}
		_inputField.Select();
		_inputField.ActivateInputField();
	}
}
