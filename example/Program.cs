using System;

public static class Program
{
    /// <summary>Reads one command a line until quit or the end of input, printing a report after each.</summary>
    public static void Main()
    {
        Host.Start();
        Console.Write(Host.Report());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            try
            {
                Host.Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("usage: tap X Y | hold X Y SECONDS | key NAME [SECONDS] | wait SECONDS | quit");
                continue;
            }
            Console.Write(Host.Report());
        }
    }
}
