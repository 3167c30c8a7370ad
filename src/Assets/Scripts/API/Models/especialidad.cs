/*
 *	Filepath: Assets/Scripts/API/Models/especialidad.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Id with code and description strings; medico.especialidad nests one instance of this type.
/// </summary>
[Serializable]
public class especialidad
{
    public int id { get; set; }
    public string codigoEspecialidad { get; set; }
    public string descripcionEspecialidad { get; set; }
}
