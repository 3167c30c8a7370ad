/*
 *	Filepath: Assets/Scripts/API/Models/busqueda.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Same id, codigo and descripcion shape as dropDownItem, but a separate type, so neither converts
/// to the other.
/// </summary>
[Serializable]
public class busqueda
{
    public int id { get; set; }
    public string codigo { get; set; }
    public string descripcion { get; set; }
}
