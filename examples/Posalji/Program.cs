/*
 * Prints the library version, then the result of sending a mail built from twelve command-line
 * arguments.
 */
using System;

var wips = new WipsMail.WipsMail();
Console.WriteLine(wips.Verzija());
Console.WriteLine(wips.PosaljiMail(args[0], args[1], args[2], args[3], args[4], args[5], args[6], args[7],
    args[8], int.Parse(args[9]), int.Parse(args[10]), int.Parse(args[11])));
