/*
 *	Filepath: Assets/Scripts/API/Models/estadoTransaccion.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

[Serializable]
public class estadoTransaccion
{
    /// <summary>
    /// new estadoTransaccion(3) yields id 3 with a null description.
    /// </summary>
    public estadoTransaccion(int idEstadoTransaccion) { this.id = idEstadoTransaccion; }
    /// <summary>
    /// Restores the parameterless constructor that the int overload removes.
    /// </summary>
    public estadoTransaccion() { }

    public int id { get; set; }
    public string descripcionEstadoTransaccion { get; set; }
}
