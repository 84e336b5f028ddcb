// The start program: the host's part only. It sets the data folder, creates the GameManager with
// its connectivity probe on the local Parse Server, builds the intro screen as its scene would
// (GameIntro with its two logos, and PreCarga) and runs frames in real time until MainMenu loads.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

string carpeta = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "datos-juego");
Directory.CreateDirectory(carpeta);
UnityHost.DataPath = carpeta;
UnityHost.LevelLoaded += nivel => Console.WriteLine("[host] nivel cargado: " + nivel);

GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
gm.photonServer.direccionComprobacion = "http://127.0.0.1:1337/parse/health";

var intro = new GameObject("Intro");
var logo1 = new GameObject("Logo1").AddComponent<Image>();
var logo2 = new GameObject("Logo2").AddComponent<Image>();
logo2.enabled = false;
var gameIntro = intro.AddComponent<GameIntro>();
gameIntro.logoDorneNia = logo1;
gameIntro.logoRobotSaga = logo2;
new GameObject("PreCarga").AddComponent<PreCarga>();

Console.WriteLine("[host] datos en " + carpeta);
bool segundo = false;
UnityHost.Run(30f, () =>
{
    if (!segundo && logo2.enabled) { segundo = true; Console.WriteLine("[host] segundo logo"); }
    return Application.loadedLevelName == "MainMenu";
});
UnityHost.Run(1f);
foreach (string f in Directory.GetFiles(carpeta, "*.txt")) Console.WriteLine("[host] fichero: " + Path.GetFileName(f));
Console.WriteLine("[host] nivel final: " + Application.loadedLevelName);
