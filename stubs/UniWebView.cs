// Stand-in for the UniWebView web view: it shows no page, but keeps the address it loaded and the
// scripts evaluated in its page. A uniwebview:// address (a link tapped in the page) raises the
// message event with the action and its decoded arguments instead, as the real view does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewMessage
{
    public string Path { get; }
    public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();

    public UniWebViewMessage(string address)
    {
        string rest = address.Substring(address.IndexOf("://", StringComparison.Ordinal) + 3);
        string[] parts = rest.Split(new[] { '?' }, 2);
        Path = Uri.UnescapeDataString(parts[0]);
        if (parts.Length > 1)
        {
            foreach (string pair in parts[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = pair.Split(new[] { '=' }, 2);
                Args[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : "";
            }
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public event MessageReceivedDelegate OnMessageReceived;

    public string Url { get; private set; }
    public readonly List<string> scripts = new List<string>();

    public void Load(string url)
    {
        if (url.StartsWith("uniwebview://"))
        {
            OnMessageReceived?.Invoke(this, new UniWebViewMessage(url));
        }
        else
        {
            Url = url;
        }
    }

    // The stand-in draws no page, so showing it changes nothing.
    public void Show() { }

    public void EvaluateJavaScript(string script) => scripts.Add(script);
}
