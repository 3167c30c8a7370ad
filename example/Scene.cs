// The host's part: the scene the Unity project would hold (its scene file is not in the repository),
// built in code. MainScreen holds the scripts; under MainScreen/MainArea stand the login, home and menu panels
// and one panel per screen, named after its script, holding that script's fields, each named after its field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the object tree the scripts expect, then fills their empty public fields by
/// reflection. Build creates MainScreen with RESTAccess and one instance of each script, stored in
/// the shared scripts dictionary. It then lays out the login panel, the menus and one panel per
/// screen under MainArea, and runs Wire on each script. Wire hands each null field a panel, another
/// script or an object from Place, and Place uses the inside, named, prefabNames and hidden tables
/// to pick its parent, sub-children and active state. Get, Script and Tabs read what Build and Wire
/// leave, so they only work after them.
/// </summary>
public static class Scene
{
    public static GameObject MainScreen, MainArea;
    /// <summary>
    /// Wire hands these shared objects to fields named pnlCaller, pnlMenu and the menu-disabled
    /// names. prefabs is an inactive root that holds every template object, so nothing placed under
    /// it is active in the hierarchy.
    /// </summary>
    static GameObject inicio, menuPanel, mnuDisabled, prefabs;
    /// <summary>
    /// Holds one instance per script type added in Build. Wire uses it to give a field whose type
    /// is one of these scripts that same instance.
    /// </summary>
    static Dictionary<Type, MonoBehaviour> scripts;
    /// <summary>
    /// The open generic AddComponent&lt;T&gt;, closed over a Type at run time with
    /// MakeGenericMethod, because the script types are only known here as Type values.
    /// </summary>
    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent");

    // An export's data, in a listed export and in the header of the one being made.
    static readonly string[] datosExportacion = { "txtFechaHora", "txtUsuario", "txtDesdeFecha", "txtHastaFecha", "txtNroOrdenDesde", "txtNroOrdenHasta", "txtEstado", "txtEntidad", "txtMedico", "txtObraSocial", "txtCantidad" };

    // The children the scripts look up by name in a field's object (buttons end in Edit, Remove or Select).
    static readonly Dictionary<string, string[]> named = new Dictionary<string, string[]>
    {
        ["Auditoria.row"] = new[] { "FechaHora", "NroAutorizacion", "MedicoEfector", "ObraSocial", "Estado", "FilaSelected/Edit" },
        ["IngresoOrden2.row"] = new[] { "Descripcion", "Precio", "FilaSelected/Remove" },
        ["IngresoOrden2.rowDialog"] = new[] { "Codigo", "Descripcion", "FilaSelected/Select" },
        ["OrdenConsulta.row"] = new[] { "Codigo", "Descripcion", "Precio" },
        ["Historial.row"] = new[] { "FechaHora", "Descripcion", "Estado" },
        ["ExportacionNew.prefabResumen"] = new[] { "lblObraSocial", "lblCantidad" },
        ["ExportacionNew.prefabExportacion"] = datosExportacion,
        ["ExportacionNew.containerDatosExportacion"] = datosExportacion,
    };

    // Fields whose object stands inside another field's object.
    static readonly Dictionary<string, string> inside = new Dictionary<string, string>
    {
        ["txtError"] = "pnlError",
        ["txtCodigoPrestacion"] = "pnlDialogPrestaciones",
        ["txtDescripcionPrestacion"] = "pnlDialogPrestaciones",
        ["pnlContainerPrestacionesDialog"] = "pnlDialogPrestaciones",
        ["ExportacionNew.mensajeArchivo"] = "pnlFinal",
        ["Exportacion.mensajeArchivo"] = "pnlFin",
        ["containerDatosExportacion"] = "pnlDatosExportacion",
        ["pnlContainerResumen"] = "pnlDatosExportacion",
        ["_imageFrente"] = "_content",
        ["_imageDorso"] = "_content",
    };

    /// <summary>
    /// Place puts objects with these names under the inactive prefabs root instead of the panel. It
    /// always creates them anew instead of looking them up, so each script gets its own template
    /// even when two scripts use the same field name.
    /// </summary>
    static readonly string[] prefabNames = { "row", "rowDialog", "prefabResumen", "prefabExportacion" };

    /// <summary>
    /// Place creates objects with these names inactive. This applies only when it creates the
    /// object, not when it finds one that already exists.
    /// </summary>
    static readonly string[] hidden = { "pnlError", "pnlMsgBox", "pnlSombra", "pnlDialogPrestaciones", "pnlShadow", "pnlAtencion", "pnlComienzo", "pnlFinal", "pnlFin", "pnlDatosExportacion", "pnlInfo", "pnlHistoria", "pnlWrong" };

    /// <summary>
    /// Each of these types gets a panel under MainArea named after the type. Build wires each
    /// script to its panel and deactivates the panel at the end.
    /// </summary>
    static readonly Type[] screens = { typeof(IngresoOrden), typeof(IngresoOrden2), typeof(IngresoOrden3), typeof(IngresoOrden5), typeof(Auditoria), typeof(VisualizarOrden), typeof(ExportacionNew), typeof(Exportacion) };

    public static T Get<T>() where T : MonoBehaviour
    {
        // Throws KeyNotFoundException for a type Build did not add, and fails before Build has run
        // because scripts is still null.
        return (T)scripts[typeof(T)];
    }

    public static MonoBehaviour Script(string name)
    {
        // Matches the type's short name and gives null when no script has it. When several match,
        // it takes the first one the dictionary enumerates.
        return scripts.Values.FirstOrDefault(s => s.GetType().Name == name);
    }

    // Builds the scene with RESTAccess pointed at the service; Application's folders go under the folder given.
    public static void Build(string serviceUrl, string folder)
    {
        Engine.Reset();
        // For example, folder "/app" gives "/app/Rio4_Data" here and "/app/Rio4_Data/persistent"
        // on the next line.
        Application.dataPath = Path.Combine(folder, "Rio4_Data");
        Application.persistentDataPath = Path.Combine(folder, "Rio4_Data", "persistent");
        MainScreen = new GameObject("MainScreen");
        MainArea = Child(MainScreen, "MainArea");
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // RESTAccess is not put in scripts, so Wire's script branch never hands this instance to a
        // field.
        MainScreen.AddComponent<RESTAccess>().WebServiceURL = serviceUrl;
        scripts = new Dictionary<Type, MonoBehaviour>();
        // The four helper scripts come first, then the screens. Each is added to MainScreen and
        // recorded under its exact type.
        foreach (Type t in new[] { typeof(Authentication), typeof(menuControl), typeof(OrdenConsulta), typeof(Historial) }.Concat(screens))
        {
            scripts[t] = (MonoBehaviour)addComponent.MakeGenericMethod(t).Invoke(MainScreen, null);
        }

        GameObject login = Child(MainArea, "Login");
        Child(login, "Panel").AddComponent<Animator>();
        inicio = Child(MainArea, "Inicio");
        inicio.AddComponent<pnlCallerInitialization>();
        menuPanel = Child(MainArea, "menuPanel");
        mnuDisabled = Child(MainArea, "mnuDisabled");
        menuControl menu = Get<menuControl>();
        // Creates three menus, each with the same five option buttons. Every button's click goes
        // to menuControl.menuOptionClick and gets a Light child holding an Image, and each menu
        // starts inactive.
        foreach (string name in new[] { "mnuFull", "mnuAuditoria", "mnuColegio" })
        {
            GameObject mnu = Child(menuPanel, name);
            foreach (string option in new[] { "ordenDeConsulta", "auditoria", "escaneo", "exportacion", "logout" })
            {
                GameObject button = Child(mnu, option);
                button.AddComponent<Button>().onClick.AddListener(menu.menuOptionClick);
                Child(button, "Light").AddComponent<Image>();
            }
            mnu.SetActive(false);
        }

        Authentication auth = Get<Authentication>();
        auth.pnlMenuGeneral = menuPanel;
        // Authentication and menuControl share the same menu objects. Find by name depends on the
        // children created in the loop just above.
        auth.pnlMenuOperacionesFull = menu._mnuOperacionesFull = menuPanel.transform.Find("mnuFull").gameObject;
        auth.pnlMenuOperacionesAuditoria = menu._mnuOperacionesAuditoria = menuPanel.transform.Find("mnuAuditoria").gameObject;
        auth.pnlMenuExportacion = menuPanel.transform.Find("mnuColegio").gameObject;
        auth.txtUserName = Child(menuPanel, "txtUserName").AddComponent<Text>();
        // Wire fills only null fields, so the menu fields set above must be assigned before this
        // call or Wire's own defaults would not apply to them.
        Wire(auth, login);
        // The login tab order is user then password. It reads fields that Wire has just filled, so
        // it has to come after that call.
        login.AddComponent<TabHandler>()._childs = new List<GameObject> { auth.txtUsuario.gameObject, auth.txtContraseña.gameObject };

        Dictionary<Type, GameObject> panels = screens.ToDictionary(t => t, t => Child(MainArea, t.Name));
        // A pnlCaller set here is kept because Wire skips fields that are not null. IngresoOrden2
        // goes back to IngresoOrden's panel, 3 and 5 to IngresoOrden2's, and VisualizarOrden to
        // Auditoria's. Every other screen gets inicio from Wire.
        Get<IngresoOrden2>().pnlCaller = panels[typeof(IngresoOrden)];
        Get<IngresoOrden3>().pnlCaller = Get<IngresoOrden5>().pnlCaller = panels[typeof(IngresoOrden2)];
        Get<VisualizarOrden>().pnlCaller = panels[typeof(Auditoria)];
        foreach (Type t in screens) Wire(scripts[t], panels[t]);
        VisualizarOrden visualizar = Get<VisualizarOrden>();
        // pnlInfo and pnlHistoria exist only once VisualizarOrden has been wired on the line
        // above. OrdenConsulta's and Historial's own objects are therefore placed inside those
        // panels, not inside a screen panel.
        Wire(Get<OrdenConsulta>(), visualizar.pnlInfo);
        Wire(Get<Historial>(), visualizar.pnlHistoria);

        // The Exportacion panel gets no menu entry. The export option points at ExportacionNew's
        // panel, and the order-view option points at VisualizarOrden's.
        menu._pnlIngresoOrden = panels[typeof(IngresoOrden)];
        menu._pnlIngresoOrden2 = panels[typeof(IngresoOrden2)];
        menu._pnlIngresoOrden3 = panels[typeof(IngresoOrden3)];
        menu._pnlAuditoria = panels[typeof(Auditoria)];
        menu._pnlExportacion = panels[typeof(ExportacionNew)];
        menu._pnlOrdenConsulta = panels[typeof(VisualizarOrden)];
        menu._selectedColor = new Color(1f, 0.8f, 0.2f);
        menu._unselectedColor = Color.white;

        IngresoOrden ingreso = Get<IngresoOrden>();
        // These children are created under objects that only exist after Wire, so they cannot come
        // earlier.
        Child(ingreso.pnlIdentificacionTipoNroDocumento, "txtCSC").AddComponent<InputField>();
        Child(ingreso.pnlIdentificacionTipoNroDocumento, "lblCsc").AddComponent<Text>();
        Child(ingreso.pnlIdentificacionCredencial, "txtCSC2").AddComponent<InputField>();
        Child(ingreso.pnlIdentificacionCredencial, "lblCsc").AddComponent<Text>();
        Child(panels[typeof(Auditoria)], "txtPaginaActual").AddComponent<InputField>();
        Child(visualizar.pnlActual, "txtObservaciones").AddComponent<InputField>();
        ((Dropdown)Control(Child(visualizar.pnlActual, "cboDocumentos"), typeof(Dropdown))).onValueChanged.AddListener(visualizar.cboDocumentosChange);
        visualizar.cboEstado.onValueChanged.AddListener(visualizar.cboEstadosChange);
        visualizar.chkExportacion.onValueChanged.AddListener(on => visualizar.onChkExportada());
        // Drop-down indices follow this order: 0 SELECCIONE, 1 SI, 2 NO.
        foreach (string option in new[] { "SELECCIONE", "SI", "NO" }) Get<IngresoOrden2>().chkIVA.options.Add(new Dropdown.OptionData(option));
        // IngresoOrden's inputs sit inside its two identification panels, not its own panel. Tabs
        // counts only direct children, so each identification panel gets its own tab order.
        Tabs(ingreso, ingreso.pnlIdentificacionTipoNroDocumento);
        Tabs(ingreso, ingreso.pnlIdentificacionCredencial);
        Tabs(Get<IngresoOrden2>(), panels[typeof(IngresoOrden2)], "txtApellido", "txtNombre", "txtObraSocial", "txtPlanObraSocial");
        Tabs(Get<Auditoria>(), panels[typeof(Auditoria)]);
        Tabs(Get<ExportacionNew>(), panels[typeof(ExportacionNew)]);

        // Login, MainArea and MainScreen stay active, so the scene starts on the login panel with
        // every screen and both menu panels hidden.
        foreach (GameObject panel in panels.Values.Concat(new[] { inicio, menuPanel, mnuDisabled })) panel.SetActive(false);
    }

    // A form's tab order: the input fields, search drop-downs and drop-downs the script declares in that panel, in its order, but those left out.
    static void Tabs(MonoBehaviour script, GameObject panel, params string[] leftOut)
    {
        // A field that is null or not a Component drops out, because `is` is false for null.
        // leftOut is compared with the object's name, which Place makes equal to the field's name.
        panel.AddComponent<TabHandler>()._childs = script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Select(f => f.GetValue(script) as Component)
            .Where(c => (c is InputField || c is UIDropDownSearch || c is Dropdown) && c.transform.parent == panel.transform && !leftOut.Contains(c.name))
            .Select(c => c.gameObject).ToList();
    }

    static GameObject Child(GameObject parent, string name)
    {
        // Always creates a new child and never looks for an existing one. The find-or-create logic
        // belongs to Place.
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // Each public field left empty gets its object: panels, other scripts on MainScreen, or a child named after the field.
    static void Wire(MonoBehaviour script, GameObject panel)
    {
        string owner = script.GetType().Name;
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // Skipping fields that are already set lets Build preset fields before calling Wire.
            if (f.GetValue(script) != null) continue;
            Type t = f.FieldType;
            MonoBehaviour other;
            object value;
            // The name checks run before the type checks, so a GameObject field named pnlCaller
            // gets inicio rather than a new child. Text[] fields get five Text children, for
            // example lblX1 to lblX5. Other arrays come out empty, and field types not matched
            // here stay null.
            if (f.Name == "pnlActual") value = panel;
            else if (f.Name == "pnlCaller") value = inicio;
            else if (f.Name == "pnlMenu") value = menuPanel;
            else if (f.Name == "mnuDisabled" || f.Name == "pnlMenuDisabled" || f.Name == "pnlDisableMenu") value = mnuDisabled;
            else if (scripts.TryGetValue(t, out other)) value = other;
            else if (t == typeof(Sprite)) value = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Text[])) value = Enumerable.Range(1, 5).Select(i => Place(panel, f.Name + i, owner).AddComponent<Text>()).ToArray();
            else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
            else if (t == typeof(GameObject)) value = Place(panel, f.Name, owner);
            else if (typeof(Component).IsAssignableFrom(t)) value = Control(Place(panel, f.Name, owner), t);
            else continue;
            f.SetValue(script, value);
        }
    }

    static GameObject Place(GameObject panel, string name, string owner)
    {
        string within;
        // The owner-qualified key is tried first, then the plain name. For IngresoOrden only, a
        // name not starting with pnl is placed inside the identification panel its ending names,
        // for example txtNumeroCredencial inside pnlIdentificacionCredencial.
        if (!inside.TryGetValue(owner + "." + name, out within) && !inside.TryGetValue(name, out within) && owner == "IngresoOrden" && !name.StartsWith("pnl"))
        {
            if (name.EndsWith("Credencial")) within = "pnlIdentificacionCredencial";
            if (name.EndsWith("TipoNroDocumento")) within = "pnlIdentificacionTipoNroDocumento";
        }
        bool prefab = prefabNames.Contains(name);
        // The recursive call finds or creates the container first, so the container can itself be
        // listed in inside or hidden. For example, txtError creates or reuses an inactive pnlError
        // in the panel.
        GameObject parent = prefab ? prefabs : within != null ? Place(panel, within, owner) : panel;
        Transform existing = prefab ? null : parent.transform.Find(name);
        // Returning the existing object lets fields that share a container, or names that recur,
        // reuse one object rather than create duplicates.
        if (existing != null) return existing.gameObject;
        GameObject go = Child(parent, name);
        if (hidden.Contains(name)) go.SetActive(false);
        string[] children;
        if (named.TryGetValue(owner + "." + name, out children))
        {
            foreach (string path in children)
            {
                GameObject at = go;
                // Walks each path, creating missing parts. "FilaSelected/Edit" gives FilaSelected,
                // which gets no component, with an Edit child under it; the last part gets a
                // Button when named Edit, Remove or Select and a Text otherwise.
                foreach (string part in path.Split('/')) at = at.transform.Find(part) != null ? at.transform.Find(part).gameObject : Child(at, part);
                if (at.name == "Edit" || at.name == "Remove" || at.name == "Select") at.AddComponent<Button>();
                else at.AddComponent<Text>();
            }
        }
        return go;
    }

    static Component Control(GameObject go, Type t)
    {
        Component c = (Component)addComponent.MakeGenericMethod(t).Invoke(go, null);
        Dropdown dropdown = c as Dropdown;
        // A Dropdown gets a Label child whose Text becomes its caption.
        if (dropdown != null) dropdown.captionText = Child(go, "Label").AddComponent<Text>();
        UIDropDownSearch search = c as UIDropDownSearch;
        if (search != null)
        {
            // A search drop-down gets InputField/Placeholder, ScrollView/Viewport/Content and
            // ScrollbarVertical children, plus its own dropDownOption template under prefabs.
            Child(Child(go, "InputField"), "Placeholder").AddComponent<Text>();
            go.transform.Find("InputField").gameObject.AddComponent<InputField>();
            GameObject scroll = Child(go, "ScrollView");
            Child(Child(scroll, "Viewport"), "Content");
            Child(scroll, "ScrollbarVertical").AddComponent<Scrollbar>();
            search.dropDownOption = Child(prefabs, "dropDownOption");
            search.dropDownOption.AddComponent<Button>();
            Child(search.dropDownOption, "Text").AddComponent<Text>();
            // The name tests run in order, so a name with both ObraSocial and Medico gets
            // "/ObrasSociales". For example, txtEntidad gets "/Entidades", and a name with none of
            // the three gets "".
            search.serviceURI = go.name.Contains("ObraSocial") ? "/ObrasSociales" : go.name.Contains("Entidad") ? "/Entidades" : go.name.Contains("Medico") ? "/Medicos" : string.Empty;
        }
        return c;
    }
}
