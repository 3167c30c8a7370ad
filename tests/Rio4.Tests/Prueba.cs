/*
 * Gives each test its own service on a free loopback port and its own temporary home folder, then
 * builds the scene against both and lets it settle. The static helpers play actions by path, read
 * widget text, capture the log and post setup straight to the service; the folder and the service
 * live until Dispose stops and deletes them. The extern alias lets the service's Program be named
 * apart from the test project's own types.
 */
extern alias service;
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using UnityEngine.UI;

// Each test: a fresh service stand-in on a free loopback port, and the example's scene pointed at it.
public abstract class Prueba : IDisposable
{
    readonly WebApplication servicio;
    protected readonly string carpeta;

    protected Prueba()
    {
        // Port 0 lets the system choose a free port; the real address is known only after Start,
        // which is why Urls is read afterwards.
        servicio = service::Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
        servicio.Start();
        carpeta = Directory.CreateTempSubdirectory("rio4-").FullName;
        // HOME points at the temporary folder, and the Desktop created under it is where
        // Escritorio looks for exported files.
        Environment.SetEnvironmentVariable("HOME", carpeta);
        Directory.CreateDirectory(Path.Combine(carpeta, "Desktop"));
        Scene.Build(servicio.Urls.First() + "/Rio4WCF", carpeta);
        Engine.RunUntilIdle();
    }

    public void Dispose()
    {
        servicio.StopAsync().Wait();
        // Deleting recursively removes exported and printed files, so no test sees another's
        // output.
        Directory.Delete(carpeta, true);
    }

    // The user's actions, as the example takes them; the answer of the last one.
    protected static string Do(params string[] acciones)
    {
        // With no actions the answer is the empty string.
        string respuesta = string.Empty;
        foreach (string accion in acciones) respuesta = Player.Do(accion);
        return respuesta;
    }

    // What the actions logged (Debug.Log writes to the error stream).
    protected static string Registro(params string[] acciones)
    {
        TextWriter previo = Console.Error;
        var registro = new StringWriter();
        Console.SetError(registro);
        try
        {
            Do(acciones);
        }
        finally
        {
            // Restored in finally, so a failing action does not leave the error stream captured.
            Console.SetError(previo);
        }
        return registro.ToString();
    }

    // Setup straight through the service, as another client would.
    protected static string Servicio(string path, string json)
    {
        using (var client = new System.Net.Http.HttpClient())
        {
            var content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "text/json");
            // Uses the scene's current service URL, so it follows whatever address the client
            // holds at that moment; the call blocks on the response.
            return client.PostAsync(Scene.MainScreen.GetComponent<RESTAccess>().WebServiceURL + path, content).Result.Content.ReadAsStringAsync().Result;
        }
    }

    protected static void Ingresar(string usuario)
    {
        // All users share the rio4 password.
        Do("type Login/txtUsuario " + usuario, "type Login/txtContraseña rio4", "call Authentication.btnIngresar_click");
    }

    protected static T En<T>(string path) where T : Component
    {
        // Player.Find can return null, as Visible allows; here a missing path ends in an
        // exception.
        return Player.Find(path).GetComponent<T>();
    }

    protected static bool Visible(string path)
    {
        Transform t = Player.Find(path);
        return t != null && t.gameObject.activeInHierarchy;
    }

    protected static string Texto(string path)
    {
        Transform t = Player.Find(path);
        // A Dropdown is read through its caption, an InputField through its text, and anything
        // else through its Text component.
        if (t.GetComponent<Dropdown>() != null) return t.GetComponent<Dropdown>().captionText.text;
        return t.GetComponent<InputField>() != null ? t.GetComponent<InputField>().text : t.GetComponent<Text>().text;
    }
}
