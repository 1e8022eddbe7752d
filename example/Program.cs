// Starts the game on the engine's stand-in: typed commands in, what the screen shows out (see README.md).
using UnityEngine;

PlayerPrefs.UseFile("playerprefs.txt");
GameScene scene = new GameScene();
string output = scene.command("");
while (output != null) {
	System.Console.Write(output);
	output = scene.command(System.Console.ReadLine() ?? "quit");
}
