/*
 * Shows one order's scanned front and back images next to its patient, doctor, entity and insurer
 * details, and lets the user change the order's state and export flag and send that change to the
 * server. setOrden must run before EnterForm, because EnterForm only requests the state list, and
 * its callback estadoTransacciones_Ok reads _ordenResult to build a role-dependent state dropdown,
 * fill the labels and request the order's documents. documentos_readOk fills the document dropdown
 * and starts downloadImageFrente, which always chains into downloadImageDorso; both reuse numbered
 * files in the persistent data folder to convert the download to JPEG before loading it as a
 * sprite. btnGrabar posts the chosen state, and orden_Updated then records an audit entry,
 * refreshes the caller's grid and returns to the calling panel. Rotation and zoom only change the
 * RectTransforms of both images and of the scroll content.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

public class VisualizarOrden : MonoBehaviour, IClearMemory
{

	/// <summary>
	/// The order on screen, set by setOrden; the callbacks of EnterForm and most buttons
	/// dereference it, so it must be set before EnterForm.
	/// </summary>
	private ordenResult _ordenResult;

	/// <summary>
	/// Document list for the order; the download coroutines index it with _currentDocumento.
	/// </summary>
	private transaccionesDocumentosListResult _transaccionesDocumentosListResult;

	/// <summary>
	/// Rotation counter stepping 0, -90, -180, -270 and wrapping back to 0 after -360 in btnRotar.
	/// </summary>
	private int currentDegrees = 0;
	/// <summary>
	/// Zoom step from 0 (100%) to 8 (300%), 25% per step.
	/// </summary>
	private int currentZoom = 0;
	private bool isFrente = true;
	private bool showing = false;
	/// <summary>
	/// Slot number that names the temporary .tif/.jpg files; the cleanup loop of
	/// downloadImageFrente picks it and downloadImageDorso starts its own search from it.
	/// </summary>
	private int currentFile = 0;
	private int currentAuditada = -1;
	/// <summary>
	/// Index of the shown document in _transaccionesDocumentosListResult, or -1 when none is
	/// selected.
	/// </summary>
	private int _currentDocumento = -1;
	/// <summary>
	/// Textures of the loaded images, kept so the previous one can be destroyed before a new one
	/// replaces it.
	/// </summary>
	private Texture2D _textureFrente;
	private Texture2D _textureDorso;

	/// <summary>
	/// True while estadoTransacciones_Ok sets chkExportacion from the order, so onChkExportada
	/// returns early instead of applying its rules to that assignment.
	/// </summary>
	private bool _setting = false;


	public Image _imageFrente;
	public Image _imageDorso;
	public GameObject _content;
	public GameObject pnlActual;
	public GameObject pnlCaller;
	public GameObject pnlMenu;
	public GameObject mnuDisabled;
	public Text txtZoom;
	public GameObject pnlInfo;
	public GameObject pnlHistoria;
	public Text txtAfiliado1;
	public Text txtAfiliado2;
	public Text txtMedico1;
	public Text txtMedico2;
	public Text txtEntidad1;
	public Text txtEntidad2;
	public Text txtObraSocial1;
	public Text txtObraSocial2;
	public Sprite spriteNoImage;
	public Dropdown cboEstado;
	public Button btnGrabarYSalir;
	public Button[] btnDocumentos;

	public Color colorSelected;
	public Color colorUnSelected;

	private Authentication _auth;
	private Auditoria _auditoria;
	/// <summary>
	/// Server states in the same order as cboEstado's options, so cboEstado.value indexes this list
	/// directly in btnGrabar.
	/// </summary>
	private estadoTransaccionesListResult _estadoTransaccionesListResult;
	private estadoTransaccionesList _estadoTransaccionesList;
	private RESTAccess restAccess;
	private IngresoOrden3 _ingresoOrden3;
	private OrdenConsulta _ordenConsulta;
	private Historial _historial;
	public Toggle chkExportacion;
	

	void Start()
	{
		// All sibling components come from the MainScreen object; the handlers below use these
		// references, so Start must have run before EnterForm.
		_auth = GameObject.Find ("MainScreen").GetComponent<Authentication> ();
		_auditoria = GameObject.Find ("MainScreen").GetComponent<Auditoria> ();
		_ingresoOrden3 = GameObject.Find ("MainScreen").GetComponent<IngresoOrden3> ();
		_ordenConsulta = GameObject.Find ("MainScreen").GetComponent<OrdenConsulta> ();
		_historial = GameObject.Find ("MainScreen").GetComponent<Historial> ();
		restAccess = GameObject.Find ("MainScreen").GetComponent<RESTAccess> ();
	}

	/// <summary>
	/// Only resets the images and document selection and asks for the state list; the visible form
	/// is built later in estadoTransacciones_Ok.
	/// </summary>
	public void EnterForm()
	{
		_imageFrente.sprite = null;
		_imageDorso.sprite = null;

		_currentDocumento = -1;

		loadCombos ();
	}

	/// <summary>
	/// After this, _ordenResult is null, so setOrden must be called again before the next
	/// EnterForm.
	/// </summary>
	public void clearMemory()
	{
		_currentDocumento = -1;
		_ordenResult = null;
		_transaccionesDocumentosListResult = null;
	}

	public void setOrden(ordenResult ordenResult)
	{
		this._ordenResult = ordenResult;
	}

	public void cboEstadosChange(int index)
	{
		// CheckObservations reads cboEstado.value itself, so the index argument is not needed
		// here.
		CheckObservations ();
	}

	public void cboDocumentosChange(int index)
	{
		// Both images are cleared and any running download stopped before the new one starts, so
		// an older download cannot write its image over the newly chosen document.
		_currentDocumento = index;

		_imageFrente.sprite = null;
		_imageDorso.sprite = null;
		StopAllCoroutines ();
		StartCoroutine (downloadImageFrente ());
	}

	private void CheckObservations()
	{
		// The field is editable only when the chosen option text is exactly "REVISAR
		// OBSERVACIONES" and the user is a college user; readOnly is set only when that option is
		// not chosen and the user is not a college user.
		InputField txtObservaciones = pnlActual.transform.Find("txtObservaciones").GetComponent<InputField>();
		bool show = cboEstado.options[cboEstado.value].text == "REVISAR OBSERVACIONES";
		txtObservaciones.enabled = show && _auth.isColegio();
		txtObservaciones.readOnly = !show && !_auth.isColegio();
		// Shows the order's current state description only while that option is chosen, otherwise
		// clears the text.
		txtObservaciones.text = show ? _ordenResult.estadoTransaccion.descripcionEstadoTransaccion : string.Empty;
	}

	public void btnBack()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}

		_imageFrente.sprite = null;
		_imageDorso.sprite = null;
		// Leaves without saving; the caller's grid is refreshed with whatever state the order
		// currently holds.
		_auditoria.UpdateGrilla(_ordenResult.estadoTransaccion);

		pnlMenu.SetActive(true);
		mnuDisabled.SetActive(false);
		pnlActual.SetActive(false);
		pnlCaller.SetActive(true);
	}

	/// <summary>
	/// Keeps the export toggle on only when the order has state id 3 and is already marked
	/// exported; trace: state 6 and user turns it on gives false at the first check, and state 3
	/// with exportada false gives false at the last check.
	/// </summary>
	public void onChkExportada()
	{
		if (_setting) return;

		if (_ordenResult.estadoTransaccion.id != 3 /*AUDITADO*/)
		{
			chkExportacion.isOn = false;
		}

		if (chkExportacion.isOn)
		{
			if (_ordenResult.exportada)	
			{
				chkExportacion.isOn = true;
			}	
		}

		if (chkExportacion.isOn)
		{
			if (!_ordenResult.exportada)
			{
				chkExportacion.isOn = false;
			}
		}
	}

	public void btnGrabar()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}

		// Replaces the order's state locally before the server answers; this works because
		// _estadoTransaccionesList was filled in the same order as cboEstado's options.
		_ordenResult.estadoTransaccion = _estadoTransaccionesList[cboEstado.value];
		// Observation text is sent only for state id 999, otherwise an empty string.
		string observaciones = _ordenResult.estadoTransaccion.id == 999 ? 
								pnlActual.transform.Find("txtObservaciones").GetComponent<InputField>().text :
								string.Empty;

		string ordenUpdated = JsonConvert.SerializeObject (new orden { 
			id = _ordenResult.id, 
			idEstado = _ordenResult.estadoTransaccion.id, 
			revisarObservaciones = observaciones,
			exportada = chkExportacion.isOn,
		});

		// The response is handled in orden_Updated, which closes the form.
		restAccess.POST ("/Orden/Update", ordenUpdated, orden_Updated, null);
	}

	public void btnRotar()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}
		
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}

		// Each press turns both images a further 90 degrees with a negative z angle; at -360 the
		// rotation equals 0 and the counter is reset so the cycle repeats.
		currentDegrees = currentDegrees - 90;

		RectTransform picFrente = _imageFrente.GetComponent<RectTransform>();
		RectTransform picDorso = _imageDorso.GetComponent<RectTransform>();

		switch (currentDegrees)
		{
			case -90:
				picFrente.rotation = Quaternion.Euler(new Vector3(0, 0, - 90)); 
				picDorso.rotation = Quaternion.Euler(new Vector3(0, 0, - 90));	
				break;
			case -180:
				picFrente.rotation = Quaternion.Euler(new Vector3(0, 0, - 180)); 
				picDorso.rotation = Quaternion.Euler(new Vector3(0, 0, - 180));	
				break;
			case -270:
				picFrente.rotation = Quaternion.Euler(new Vector3(0, 0, - 270)); 
				picDorso.rotation = Quaternion.Euler(new Vector3(0, 0, - 270));	
				break;
			case -360:
				picFrente.rotation = Quaternion.Euler(new Vector3(0, 0, - 360)); 
				picDorso.rotation = Quaternion.Euler(new Vector3(0, 0, - 360));	
				currentDegrees = 0;
				break;
		}
	}

	public void btnZoomMas()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}

		// Sizes are the base 766x506 scaled by 25% per step, e.g. step 2 is 150%, 766*1.5 = 1149
		// and 506*1.5 = 759, stored as 1150x760; the content is resized too so the scroll area
		// matches the image, and pressing past step 8 does nothing.
		if (currentZoom < 8)
		{
			currentZoom = currentZoom + 1;

			RectTransform picFrente = _imageFrente.GetComponent<RectTransform>();
			RectTransform picDorso = _imageDorso.GetComponent<RectTransform>();
			RectTransform rt = _content.GetComponent<RectTransform>();
			switch (currentZoom)
			{
				case 1:
					picFrente.sizeDelta = new Vector2(957, 632);	
					picDorso.sizeDelta = new Vector2(957, 632);	
					rt.sizeDelta = new Vector2(957, 632);	
					txtZoom.text = "125%";
					break;
				case 2:
					picFrente.sizeDelta = new Vector2(1150, 760);	
					picDorso.sizeDelta = new Vector2(1150, 760);	
					rt.sizeDelta = new Vector2(1150, 760);	
					txtZoom.text = "150%";
					break;
				case 3:
					picFrente.sizeDelta = new Vector2(1341, 886);	
					picDorso.sizeDelta = new Vector2(1341, 886);	
					rt.sizeDelta = new Vector2(1341, 886);	
					txtZoom.text = "175%";
					break;
				case 4:
					picFrente.sizeDelta = new Vector2(1532, 1012);	
					picDorso.sizeDelta = new Vector2(1532, 1012);	
					rt.sizeDelta = new Vector2(1532, 1012);	
					txtZoom.text = "200%";
					break;
				case 5:
					picFrente.sizeDelta = new Vector2(1724, 1139);	
					picDorso.sizeDelta = new Vector2(1724, 1139);	
					rt.sizeDelta = new Vector2(1724, 1139);	
					txtZoom.text = "225%";
					break;
				case 6:
					picFrente.sizeDelta = new Vector2(1915, 1265);	
					picDorso.sizeDelta = new Vector2(1915, 1265);	
					rt.sizeDelta = new Vector2(1915, 1265);	
					txtZoom.text = "250%";
					break;
				case 7:
					picFrente.sizeDelta = new Vector2(2108, 1393);	
					picDorso.sizeDelta = new Vector2(2108, 1393);	
					rt.sizeDelta = new Vector2(2108, 1393);	
					txtZoom.text = "275%";
					break;
				case 8:
					picFrente.sizeDelta = new Vector2(2298, 1519);	
					picDorso.sizeDelta = new Vector2(2298, 1519);	
					rt.sizeDelta = new Vector2(2298, 1519);	
					txtZoom.text = "300%";
					break;
			}
		}
	}
	
	public void btnZoomMenos()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}

		// Mirror of btnZoomMas: each case steps one level down and restores that level's sizes,
		// with step 1 returning to the base 766x506; at step 0 nothing happens.
		if (currentZoom > 0)
		{
			RectTransform picFrente = _imageFrente.GetComponent<RectTransform>();
			RectTransform picDorso = _imageDorso.GetComponent<RectTransform>();
			RectTransform rt = _content.GetComponent<RectTransform>();
			switch (currentZoom)
			{
				case 1:
					currentZoom = 0;
					picFrente.sizeDelta = new Vector2(766, 506);	
					picDorso.sizeDelta = new Vector2(766, 506);	
					rt.sizeDelta = new Vector2(766, 506);	
					txtZoom.text = "100%";
					break;
				case 2:
					currentZoom = 1;
					picFrente.sizeDelta = new Vector2(957, 632);	
					picDorso.sizeDelta = new Vector2(957, 632);	
					rt.sizeDelta = new Vector2(957, 632);	
					txtZoom.text = "125%";
					break;
				case 3:
					currentZoom = 2;
					picFrente.sizeDelta = new Vector2(1150, 760);	
					picDorso.sizeDelta = new Vector2(1150, 760);	
					rt.sizeDelta = new Vector2(1150, 760);	
					txtZoom.text = "150%";
					break;
				case 4:
					currentZoom = 3;
					picFrente.sizeDelta = new Vector2(1341, 886);	
					picDorso.sizeDelta = new Vector2(1341, 886);	
					rt.sizeDelta = new Vector2(1341, 886);	
					txtZoom.text = "175%";
					break;
				case 5:
					currentZoom = 4;
					picFrente.sizeDelta = new Vector2(1532, 1012);	
					picDorso.sizeDelta = new Vector2(1532, 1012);	
					rt.sizeDelta = new Vector2(1532, 1012);	
					txtZoom.text = "200%";
					break;
				case 6:
					currentZoom = 5;
					picFrente.sizeDelta = new Vector2(1724, 1139);	
					picDorso.sizeDelta = new Vector2(1724, 1139);	
					rt.sizeDelta = new Vector2(1724, 1139);	
					txtZoom.text = "225%";
					break;
				case 7:
					currentZoom = 6;
					picFrente.sizeDelta = new Vector2(1915, 1265);	
					picDorso.sizeDelta = new Vector2(1915, 1265);	
					rt.sizeDelta = new Vector2(1915, 1265);	
					txtZoom.text = "250%";
					break;
				case 8:
					currentZoom = 7;
					picFrente.sizeDelta = new Vector2(2108, 1393);	
					picDorso.sizeDelta = new Vector2(2108, 1393);	
					rt.sizeDelta = new Vector2(2108, 1393);	
					txtZoom.text = "275%";
					break;
			}
		}
	}

	public void btnFrente()
	{
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		// Only one side is active at a time; btnDorso does the reverse.
		this._imageFrente.gameObject.SetActive(true);
		this._imageDorso.gameObject.SetActive(false);
	}

	public void btnDorso()
	{
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		this._imageFrente.gameObject.SetActive(false);
		this._imageDorso.gameObject.SetActive(true);
	}

	public void btnInfo()
	{
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
	
		// Toggles the info panel after closing history, so at most one of the two overlays is
		// open; btnHistoria mirrors this.
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}
		else
		{
			pnlInfo.gameObject.SetActive(true);
		}
	}

	public void btnHistoria()
	{
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}
		
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
		else
		{
			pnlHistoria.gameObject.SetActive(true);	
		}
	}

	public void btnImprimir()
	{
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		// Only the front image is printed, encoded to PNG from the sprite's texture; with no front
		// sprite nothing is printed.
		if (_imageFrente.sprite != null)
		{
			LCPrinter.Print.PrintTexture(_imageFrente.sprite.texture.EncodeToPNG(), 1, null);
		}
	}

	public void btnReimprimirOriginal()
	{
		if (pnlHistoria.activeSelf)
		{
			pnlHistoria.gameObject.SetActive(false);	
		}
		if (pnlInfo.activeSelf)
		{
			pnlInfo.gameObject.SetActive(false);	
		}

		this._ingresoOrden3.setOrden(this._ordenResult);
		// This panel is passed as caller so that the other form returns here.
		this._ingresoOrden3.pnlCaller = this.pnlActual;
		this._ingresoOrden3.EnterForm(true);
	}

	private void loadCombos()
	{
		// Sends no body; the list is handled in estadoTransacciones_Ok.
		restAccess.POST ("/EstadoTransacciones", null, estadoTransacciones_Ok, null);
	}

	private void estadoTransacciones_Ok(string results)
	{
		// Builds cboEstado options and the parallel state list together; entries are taken from
		// the server list by fixed positions (0, 1, 2, 3, 4 and the last), so the server must
		// return at least five states in a fixed order.
		_estadoTransaccionesList = new estadoTransaccionesList ();

		_estadoTransaccionesListResult = JsonConvert.DeserializeObject<estadoTransaccionesListResult>(results);

		cboEstado.options.Clear();

		int currentItem = -1;
		int currentEstado = 0;

		if (_estadoTransaccionesListResult.ErrorCode == 0)
		{
			if (_auth.isColegio())
			{
				// College user with state 1: three choices mapped to server entries 0, 2 and the
				// last, with the first preselected; state 6 below does the same with entry 4
				// first.
				if (_ordenResult.estadoTransaccion.id == 1 /*SIN IMAGEN*/)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
					cboEstado.options.Add (new Dropdown.OptionData ("AUDITADA"));
					cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1].descripcionEstadoTransaccion));

					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [0]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [2]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1]);

					currentItem = 0;
					currentEstado = 1;
					this.currentAuditada = 1;
				}

				if (_ordenResult.estadoTransaccion.id == 6 /*CON IMAGEN*/)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE CON IMAGEN"));
					cboEstado.options.Add (new Dropdown.OptionData ("AUDITADA"));
					cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1].descripcionEstadoTransaccion));

					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [4]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [2]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1]);

					this.currentAuditada = 1;
					currentItem = 0;
					currentEstado = 1;
				}

				// Rechazada, auditada, observations or any id above 6: five choices, preselecting
				// 4 for ids above 6 or 999, 2 for state 3 and 3 for state 2.
				if (_ordenResult.estadoTransaccion.id == 2 /*RECHAZADA*/|| 
					_ordenResult.estadoTransaccion.id == 3 /*AUDITADA*/ ||  
					_ordenResult.estadoTransaccion.id > 6 ||
					_ordenResult.estadoTransaccion.id == 999 /*OBSERVACIONES*/)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE CON IMAGEN"));
					cboEstado.options.Add (new Dropdown.OptionData ("AUDITADA"));
					cboEstado.options.Add (new Dropdown.OptionData ("RECHAZADA"));
					cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1].descripcionEstadoTransaccion));

					this.currentAuditada = 2;
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [0]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [4]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [2]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [1]);
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [_estadoTransaccionesListResult.estadoTransacciones.Count - 1]);

					if (_ordenResult.estadoTransaccion.id > 6 || _ordenResult.estadoTransaccion.id == 999)
					{
						currentItem = 4;
					}
					else if (_ordenResult.estadoTransaccion.id == 3)
					{
						currentItem = 2;
					}
					else if (_ordenResult.estadoTransaccion.id == 2)
					{
						currentItem = 3;

					}

					currentEstado = 2;
				}
			}

			// Doctors and entities get the current state as the only option, plus entry 0 for
			// observation states; a state matched by no branch for the user's role leaves the
			// dropdown empty.
			if (_auth.isMedico() || _auth.isEntidad())
			{
				if (_ordenResult.estadoTransaccion.id == 1)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
					
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [0]);

					currentItem = 0;
					currentEstado = 0;
				}

				if (_ordenResult.estadoTransaccion.id == 6)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE CON IMAGEN"));

					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [4]);

					currentItem = 0;
					currentEstado = 0;
				}

				if (_ordenResult.estadoTransaccion.id == 3)
				{
					cboEstado.options.Add (new Dropdown.OptionData ("AUDITADA"));

					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [2]);

					currentItem = 0;	
					currentEstado = 0;
				}

				if (_ordenResult.estadoTransaccion.id == 999 || _ordenResult.estadoTransaccion.id > 6)
				{
					cboEstado.options.Add (new Dropdown.OptionData (_estadoTransaccionesListResult.estadoTransacciones[_estadoTransaccionesListResult.estadoTransacciones.Count - 1].descripcionEstadoTransaccion));
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones[_estadoTransaccionesListResult.estadoTransacciones.Count - 1]);

					cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones[0]);
					
					currentItem = 0;
					currentEstado = 0;					
				}
			}

			bool showObservaciones = false;
			
			// Entities with a pending order (state 1 or 6) get the list rebuilt as that pending
			// state plus ANULADA (server entry 3), with the dropdown and save button enabled.
			if (_auth.isEntidad())
			{
				if (
					(_ordenResult.estadoTransaccion.id == 1 /*SIN IMAGEN*/ ||
					_ordenResult.estadoTransaccion.id == 6) /*CON IMAGEN*/
				   )
				{
					cboEstado.options.Clear();
					_estadoTransaccionesList.Clear();

					if (_ordenResult.estadoTransaccion.id == 1)
					{
						cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE SIN IMAGEN"));
						
						_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [0]);
						
						currentItem = 0;
						currentEstado = 0;
					}
					
					if (_ordenResult.estadoTransaccion.id == 6)
					{
						cboEstado.options.Add (new Dropdown.OptionData ("PENDIENTE CON IMAGEN"));
						
						_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [4]);
						
						currentItem = 0;
						currentEstado = 0;	
					}

					cboEstado.options.Add (new Dropdown.OptionData ("ANULADA"));
					
					_estadoTransaccionesList.Add (_estadoTransaccionesListResult.estadoTransacciones [3]);
					
					currentItem = 0;
					currentEstado = 0;

					showObservaciones = true;	

					// showObservaciones was just set to true, so this always enables the combo and
					// the save button.
					if (showObservaciones)
					{
						cboEstado.interactable = true;
						btnGrabarYSalir.gameObject.SetActive(true);
					}
					else
					{
						cboEstado.interactable = false;
						btnGrabarYSalir.gameObject.SetActive(false);
					}
				}
			}
		}

		// Falls back to the first option when no branch chose one, including when ErrorCode is not
		// 0 and the dropdown stays empty.
		if (currentItem == -1)
		{
			currentItem = 0;	
		}

		cboEstado.value = currentItem;
		// Setting value alone does not update the caption, so the shown text is refreshed
		// explicitly.
		cboEstado.RefreshShownValue ();

		// The consult and history sub-forms get the same order so their panels match this one.
		_ordenConsulta.setOrden(_ordenResult);
		_ordenConsulta.EnterForm();

		_historial.setOrden(_ordenResult);
		_historial.EnterForm();

		pnlMenu.SetActive(false);
		mnuDisabled.SetActive(true);
		pnlCaller.SetActive(false);
		pnlInfo.SetActive(false);

		_imageFrente.sprite = null;
		_imageDorso.sprite = null;

		txtAfiliado1.text = _ordenResult.afiliado.apellido + ", " + _ordenResult.afiliado.nombre;
		txtAfiliado2.text = _ordenResult.afiliado.tipoDocumento.descripcionTipoDocumento + " " + _ordenResult.afiliado.numeroDocumento + "     " + _ordenResult.afiliado.fechaNacimiento + "     " + _ordenResult.afiliado.sexo;

		txtMedico1.text = _ordenResult.medicoEfector.apellido + ", " + _ordenResult.medicoEfector.nombre;
		txtMedico2.text = _ordenResult.medicoEfector.numeroMatricula + "     " + _ordenResult.medicoEfector.especialidad.descripcionEspecialidad;

		txtEntidad1.text = _ordenResult.entidad.razonSocial;
		txtEntidad2.text = _ordenResult.entidad.cuit;

		txtObraSocial1.text = _ordenResult.afiliado.obraSocial.nombre;
		txtObraSocial2.text = _ordenResult.afiliado.planObraSocial.nombrePlan;

		// Guards the programmatic toggle change from onChkExportada's rules.
		_setting = true;

		if (_ordenResult.exportada)
		{
			chkExportacion.isOn = true;
		}
		else
		{
			chkExportacion.isOn = false;
		}

		_setting = false;

		this._imageFrente.gameObject.SetActive(true);
		this._imageDorso.gameObject.SetActive(false);

		this.isFrente = true;

		// Documents are requested by the internal authorization number; documentos_readOk may run
		// after pnlActual is shown and CheckObservations has run.
		this.restAccess.POST ("/TransaccionDocumentos/" + _ordenResult.nroAutorizacionInterno.ToString().Trim(), null, documentos_readOk, null);

		pnlActual.SetActive(true);

		// Runs after cboEstado has its final value so the observations field matches the
		// preselected state.
		CheckObservations ();
	}

	private void documentos_readOk(string results)
	{

		_transaccionesDocumentosListResult = JsonConvert.DeserializeObject<transaccionesDocumentosListResult>(results);

		Dropdown cboDocumentos = pnlActual.transform.Find("cboDocumentos").GetComponent<Dropdown>();
		cboDocumentos.options.Clear();

		// Options read "Documento 1" to "Documento n", so option index 0 maps to list index 0;
		// with no documents the dropdown is disabled.
		if (_transaccionesDocumentosListResult.transaccionesDocumentos.Count > 0)
		{
			cboDocumentos.enabled = true;

			for (int index = 1; index <= _transaccionesDocumentosListResult.transaccionesDocumentos.Count; index++)
			{
				cboDocumentos.options.Add(new Dropdown.OptionData(string.Format("Documento {0}", index)));
			}

			cboDocumentos.value = 0;
			cboDocumentos.RefreshShownValue();

			this._currentDocumento = 0;
		}
		else
		{
			cboDocumentos.RefreshShownValue();
			cboDocumentos.enabled = false;
		}

		// True both with documents (0) and without (-1 from EnterForm); without documents the
		// coroutine shows the placeholder images.
		if (this._currentDocumento <= 0)
		{
			_imageFrente.sprite = null;
			_imageDorso.sprite = null;

			StopAllCoroutines ();
			StartCoroutine (downloadImageFrente ());
		}
	}

	private void orden_Updated(string results)
	{
		// The update response text is not read; an audit record with login id, order id and new
		// state is posted right away.
		string strAuditoria = JsonConvert.SerializeObject (new auditoria { 
			idLogin = _auth.getLoginInfo().idLogin, 
			idTransaccion = _ordenResult.id, 
			idEstadoTransaccion = _ordenResult.estadoTransaccion.id, 
		});

		restAccess.POST ("/Auditoria/Add", strAuditoria, auditoria_Ok, null);

		// Returns to the caller without waiting for the audit call to answer.
		_imageFrente.sprite = null;
		_imageDorso.sprite = null;
		_auditoria.UpdateGrilla(_ordenResult.estadoTransaccion);

		pnlMenu.SetActive(true);
		mnuDisabled.SetActive(false);
		pnlActual.SetActive(false);
		pnlCaller.SetActive(true);

		// Runs last because the lines above still read _ordenResult.
		clearMemory ();
	}

	/// <summary>
	/// Nothing is done with the audit response.
	/// </summary>
	private void auditoria_Ok(string result)
	{

	}

	IEnumerator downloadImageFrente ()
	{
		// Picks a temporary slot: a slot holding a .tif has it deleted and the search moves on;
		// the first slot without a .tif has its .jpg deleted and is used, or is used at once if it
		// has no .jpg; a .jpg that cannot be deleted moves the search on. E.g. with 0.tif, 0.jpg
		// and 1.jpg present, 0.tif is deleted, 1.jpg is deleted and slot 1 is used.
		for (int index = 0; index < 1000; index++)
		{
			this.currentFile = index;

			if (File.Exists (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif"))
			{
				try
				{
					File.Delete (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif");	
				}
				catch (Exception)
				{
					
				}
			}
			else
			{
				if (File.Exists (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg"))
				{
					try
					{
						File.Delete (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg");	
						break;
					}
					catch (Exception)
					{
						continue;
					}
				}
				else
				{
					break;	
				}
			}
		}

		if (_transaccionesDocumentosListResult.transaccionesDocumentos != null && _transaccionesDocumentosListResult.transaccionesDocumentos.Count > 0)
		{
			string url = _transaccionesDocumentosListResult.transaccionesDocumentos[this._currentDocumento].patharchivoscaneadofrente;
			// The stored path is turned into a URL by swapping a network-share prefix for an HTTP
			// base and backslashes for slashes.
			url = url.Replace(@"\\scans.example\D\899\", @"http://orders.example/ordenes/");
			url = url.Replace(@"\", @"/");
			WWW wwwFrente = new UnityEngine.WWW(url);
			
			// Yields one frame at a time until the request finishes.
			while (!wwwFrente.isDone)
			{
				yield return null;
			}

			// On a download error the front shows the placeholder, but the back download still
			// runs.
			if (wwwFrente.error != null)
			{
				_imageFrente.sprite = spriteNoImage;
				StartCoroutine (downloadImageDorso());
				yield break;
			}

			// The bytes are saved as .tif, opened with System.Drawing and re-saved as .jpg because
			// Texture2D.LoadImage only reads PNG or JPG data.
			string fullPath = Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif";
			File.WriteAllBytes(fullPath, wwwFrente.bytes);

			System.Drawing.Bitmap bit = new System.Drawing.Bitmap(fullPath);
			bit.Save(Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);	
			bit.Dispose();

			// The previous front texture is destroyed because Unity textures are not freed by
			// garbage collection.
			if (_textureFrente != null)
			{
				Destroy(_textureFrente);
			}
			// The 4x4 size is replaced by the image's size when LoadImage runs.
			Texture2D texture = new Texture2D(4,4);
			_textureFrente = texture;
			byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg");
			texture.LoadImage(fileData);
			
			// The sprite covers the whole texture with a centered pivot.
			Sprite image = Sprite.Create(
				texture, 
				new Rect(0.0f, 0.0f, texture.width, texture.height), 
				new Vector2(0.5f, 0.5f));	
			
			_imageFrente.sprite = image;	
		}
		else
		{
			_imageFrente.sprite = spriteNoImage;	
		}
		
		// The back download starts after the front in every path; StopAllCoroutines in
		// cboDocumentosChange stops either one.
		StartCoroutine (downloadImageDorso());		
	}

	IEnumerator downloadImageDorso ()
	{
		// Starts the slot search from the front's slot: if the front wrote slot k, k.tif is
		// deleted and the back uses the next free slot, leaving k.jpg; if the front failed, slot k
		// has no files and is reused.
		int start = currentFile;
		
		for (int index = start; index < 1000; index++)
		{
			this.currentFile = index;
			
			if (File.Exists (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif"))
			{
				try
				{
					File.Delete (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif");	
				}
				catch (Exception)
				{
					
				}
			}
			else
			{
				if (File.Exists (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg"))
				{
					try
					{
						File.Delete (Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg");	
						break;
					}
					catch (Exception)
					{
						continue;
					}
				}
				else
				{
					break;	
				}
			}
		}

		if (_transaccionesDocumentosListResult.transaccionesDocumentos != null&& _transaccionesDocumentosListResult.transaccionesDocumentos.Count > 0)
		{
			string url = _transaccionesDocumentosListResult.transaccionesDocumentos[this._currentDocumento].patharchivoscaneadodorso;
			url = url.Replace(@"\\scans.example\D\899\", @"http://orders.example/ordenes/");
			url = url.Replace(@"\", @"/");
			WWW wwwDorso = new UnityEngine.WWW(url);
			
			while (!wwwDorso.isDone)
			{
				yield return null;
			}

			// A back download error shows the placeholder only for the back; the front image stays
			// as loaded.
			if (wwwDorso.error != null)
			{
				_imageDorso.sprite = spriteNoImage;
				yield break;
			}
			
			// Same convert-and-load steps as the front, using the back path and _textureDorso.
			string fullPathDorso = Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".tif";
			File.WriteAllBytes(fullPathDorso, wwwDorso.bytes);
			
			System.Drawing.Bitmap bitDorso = new System.Drawing.Bitmap(fullPathDorso);
			bitDorso.Save(Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);	
			bitDorso.Dispose();

			if (_textureDorso != null)
			{
				Destroy(_textureDorso);
			}
			Texture2D textureDorso = new Texture2D(4,4);
			_textureDorso = textureDorso;
			byte[] fileDataDorso = File.ReadAllBytes(Application.persistentDataPath + "/" + currentFile.ToString().Trim() + ".jpg");
			textureDorso.LoadImage(fileDataDorso);
			Sprite imageDorso = Sprite.Create(
				textureDorso, 
				new Rect(0.0f, 0.0f, textureDorso.width, textureDorso.height), 
				new Vector2(0.5f, 0.5f));	
			
			_imageDorso.sprite = imageDorso;
		}
		else
		{
			_imageDorso.sprite = spriteNoImage;	
		}
	}
}
