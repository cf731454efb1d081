// Stand-in for the NativeShare plug-in (the system share sheet): Share prints the subject, text
// and files, "[share] ...".
using System;
using System.Collections.Generic;

public class NativeShare
{
    string subject = "";
    string text = "";
    readonly List<string> files = new List<string>();

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        Console.WriteLine("[share] subject \"" + subject + "\" text \"" + text + "\" files " + string.Join(", ", files));
    }
}
