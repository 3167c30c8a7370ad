/*
 *	Filepath: Assets/Scripts/API/Models/auditoria.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Flat counterpart of auditoriaItem: idLogin and idEstadoTransaccion are bare ints instead of
/// nested login and estadoTransaccion objects.
/// </summary>
[Serializable]
public class auditoria
{
    public int idLogin { get; set; }
    public int idTransaccion { get; set; }
    public int idEstadoTransaccion { get; set; }
}
