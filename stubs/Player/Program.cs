// The start: loads a scene by name (default EG_Menu_Mobile), then reads typed commands.
using System;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Host.Start(args.Length > 0 ? args[0] : "EG_Menu_Mobile");
			string line;
			while ((line = Console.ReadLine()) != null && Host.Execute(line))
			{
			}
		}
	}
}
