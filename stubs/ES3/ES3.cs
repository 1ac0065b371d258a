// Stand-in for Easy Save 3: every key's value is kept as JSON (Newtonsoft) in one file in the build
// output folder. new ES3Settings() and a call with no settings name the same file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

public class ES3Settings
{
    public string path = Path.Combine(AppContext.BaseDirectory, "SaveFile.es3");
}

public static class ES3
{
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        JObject data = read(settings);
        data[key] = JToken.FromObject(value);
        File.WriteAllText(settings.path, data.ToString());
    }

    // A key never saved throws, as Easy Save does.
    public static T Load<T>(string key)
    {
        JToken value = read(new ES3Settings())[key];
        if (value == null)
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in the save file.");
        }
        return value.ToObject<T>();
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
    {
        JToken value = read(settings)[key];
        return value == null ? defaultValue : value.ToObject<T>();
    }

    static JObject read(ES3Settings settings)
    {
        return File.Exists(settings.path) ? JObject.Parse(File.ReadAllText(settings.path)) : new JObject();
    }
}
