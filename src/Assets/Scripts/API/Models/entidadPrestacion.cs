/*
 *	Filepath: Assets/Scripts/API/Models/entidadPrestacion.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Joins one entidad and one prestacion as full nested objects, under its own id.
/// </summary>
[Serializable]
public class entidadPrestacion
{
    public int id { get; set; }
    public entidad entidad { get; set; }
    public prestacion prestacion { get; set; }
}
