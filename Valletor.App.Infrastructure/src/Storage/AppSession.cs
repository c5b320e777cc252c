/*
 * Holds the signed-in token, user and selected project id in memory and persists them as JSON in
 * Valletor/session.json under local application data. Set and property changes touch memory only;
 * Save writes the file and Load restores it, typically at startup. Clear wipes memory and deletes
 * the file. Save swallows all errors, while Load clears everything when the file cannot be read or
 * parsed.
 */
using System;
using System.IO;
using System.Text.Json;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Infrastructure.Storage
{
    public sealed class AppSession
    {
        public string? Token { get; private set; }
        public PbUserRecord? User { get; private set; }
        public string? CurrentProjeId { get; set; }

        /// <summary>
        /// The path is recomputed on each access and is the same for Save, Load and Clear.
        /// </summary>
        private string SettingsFilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Valletor",
            "session.json");

        /// <summary>
        /// A whitespace-only token counts as signed out.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrWhiteSpace(Token);

        /// <summary>
        /// Leaves CurrentProjeId unchanged and does not persist; call Save for that.
        /// </summary>
        public void Set(string token, PbUserRecord user)
        {
            Token = token;
            User = user;
        }

        public void Clear()
        {
            Token = null;
            User = null;
            CurrentProjeId = null;
            
            // A failed delete is ignored; the in-memory values are already cleared.
            if (File.Exists(SettingsFilePath))
            {
                try
                {
                    File.Delete(SettingsFilePath);
                }
                catch { }
            }
        }

        public void Save()
        {
            // Any serialization or I/O error is swallowed, so Save never throws and the caller
            // cannot tell whether the file was written.
            try
            {
                var data = new SessionData 
                { 
                    Token = Token,
                    User = User,
                    CurrentProjeId = CurrentProjeId
                };
                
                var json = JsonSerializer.Serialize(data);
                var dir = Path.GetDirectoryName(SettingsFilePath);
                // The Valletor folder may not exist on first run, so it is created before writing.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir!);
                }
                File.WriteAllText(SettingsFilePath, json);
            }
            catch (Exception)
            {
            }
        }

        public void Load()
        {
            // With no file, the current in-memory values stay as they are.
            if (!File.Exists(SettingsFilePath))
                return;

            // Unreadable or malformed JSON triggers Clear, which also deletes the file. A file
            // containing JSON null leaves the values unchanged.
            try
            {
                var json = File.ReadAllText(SettingsFilePath);
                var data = JsonSerializer.Deserialize<SessionData>(json);
                if (data != null)
                {
                    Token = data.Token;
                    User = data.User;
                    CurrentProjeId = data.CurrentProjeId;
                }
            }
            catch { Clear(); }
        }

        /// <summary>
        /// Gives the serializer public setters, since Token and User have private setters on
        /// AppSession.
        /// </summary>
        private class SessionData
        {
            public string? Token { get; set; }
            public PbUserRecord? User { get; set; }
            public string? CurrentProjeId { get; set; }
        }
    }
}
