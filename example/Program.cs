using System;
using System.Globalization;

// Starts the scene and feeds it standard input, one command a line.
public static class Program {
	public static void Main () {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene scene = new Scene();
		Console.WriteLine(scene.Show());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line + "\n" + scene.Do(line));
		}
	}
}
