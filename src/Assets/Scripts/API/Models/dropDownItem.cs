/*
 *	Filepath: Assets/Scripts/API/Models/dropDownItem.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Generic id, codigo and descripcion triple, used as the element type of dropDownList and so of
/// dropDownListResult.opciones.
/// </summary>
[Serializable]
public class dropDownItem
{
    public int id { get; set; }
    public string codigo { get; set; }
    public string descripcion { get; set; }
}
