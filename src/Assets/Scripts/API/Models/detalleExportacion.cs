/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacion.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Links one idTransaccion to one idExportacion by bare ints; detalleExportacionRequest has the
/// identical member set.
/// </summary>
[Serializable]
public class detalleExportacion
{
    public int id { get; set; }
    public int idExportacion { get; set; }
    public int idTransaccion { get; set; }
}
