/*
 *	Filepath: Assets/Scripts/API/Models/ordenDetail.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// One line of an orden: nroItem, an idPrestacion reference, a cantidad and a float arancel.
/// </summary>
[Serializable]
public class ordenDetail
{
    public int nroItem { get; set; }
    public int idPrestacion { get; set; }
    public int cantidad { get; set; }
    public float arancel { get; set; }
}
