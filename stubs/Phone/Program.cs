using System;

namespace Phone
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new PhoneDriver();
            Console.Write(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line.Trim());
                Console.Write(phone.Do(line));
                if (phone.Closed) break;
            }
        }
    }
}
