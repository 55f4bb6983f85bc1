/*
 * Shows how Iterator.Execute runs a call once for each combination of marker values in its lambda.
 * It also shows how Execute collects the results of functions and constructors.
 */
using System;
using SolvaVex.Tools.Iterator;

namespace Example
{
    public class Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    internal static class Program
    {
        private static void Print(int a, int b) => Console.WriteLine($"{a} x {b} = {a * b}");

        private static string Greet(string name) => "Hello, " + name;

        private static void Main()
        {
            // Print returns nothing, so Execute only makes the calls: six lines in all, from 1 x 1
            // up to 3 x 2, with the first argument changing slowest.
            Iterator.Execute(() => Print(Iterator.Range(1, 3), Iterator.Range(1, 2)));

            // The marker takes the array elements in order, giving "Hello, Ann" and then "Hello,
            // Bob".
            foreach (var greeting in Iterator.Execute(() => Greet(Iterator.Enumerator(new[] { "Ann", "Bob" }))))
                Console.WriteLine(greeting);

            // Only X varies, so this prints Point (0, 5) and then Point (1, 5).
            foreach (var point in Iterator.Execute(() => new Point(Iterator.Range(0, 1), 5)))
                Console.WriteLine($"Point ({point.X}, {point.Y})");
        }
    }
}
