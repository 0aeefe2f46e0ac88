// Stand-in game server: the published spreadsheets the game downloads as CSV (start-up gates,
// bundle versions and settings, compensation, Facebook reward, rate-us), told apart by sheet id
// and gid as in the URLs of src/, and the asset bundle files those sheets point at (blank).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Sheets
    {
        /// <summary>The bundle names of GoogleSheetHelper.BundleVersionHeader; "build" is the manifest bundle.</summary>
        public static readonly string[] Bundles = { "build", "scene", "ui_prefabs", "ui_anims", "ui_sprites", "grounds", "items", "sounds", "scene_loading", "loading" };
        static readonly string[] Platforms = { "Android", "iOS", "Windows" };
        const string BundleVersionCode = "1";

        readonly JsonObject seed;
        readonly string versions, status, migrateDate, bundleBase;

        public Sheets(JsonObject seed, string versions, string status, string migrateDate, int httpPort)
        {
            this.seed = seed;
            this.versions = versions;
            this.status = status;
            this.migrateDate = migrateDate;
            bundleBase = "http://localhost:" + httpPort + "/bundles/";
        }

        /// <summary>The sheet at this path and query, by its sheet id, its gid and whether it is published or exported.</summary>
        public (string Name, string Csv) Find(string path, string gid)
        {
            var parts = path.Trim('/').Split('/');
            if (parts.Length < 3 || parts[0] != "spreadsheets" || parts[1] != "d") return (null, null);
            bool published = parts[2] == "e";
            string id = published ? parts.ElementAtOrDefault(3) : parts[2];
            switch (id)
            {
                case "SUPPORTED_VERSION_SHEET_ID": return ("SupportedVersion", Csv(new[] { versions, status }));
                case "MIGRATE_APP_SHEET_ID":
                    return ("MigrateApp", Csv(new[] { migrateDate, "00:00", "https://play.google.com/store/apps", "https://apps.apple.com" }));
                case "BUNDLE_SHEET_ID" when gid == "1736299951": return ("BundleSetting", BundleSetting());
                case "BUNDLE_SHEET_ID": return ("BundleVersion", BundleVersion());
                case "YOUR_SHEET_ID" when published: return ("Compensation", Compensation());
                case "YOUR_SHEET_ID": return ("RateUs", Csv(new[] { new[] { "Platform", "Status" } }.Concat(seed["RateUs"].AsArray().Select(r => r.AsArray().Select(c => (string)c).ToArray())).ToArray()));
                case "YOUR_SPREADSHEET_ID":
                    var reward = seed["FacebookReward"].AsObject();
                    return ("FacebookReward", Csv(reward.Select(x => x.Key).ToArray(), reward.Select(x => x.Value.ToString()).ToArray()));
                default: return (null, null);
            }
        }

        string BundleVersion()
        {
            var rows = new List<string[]> { new[] { "Support", "", "", "Platform", "Version" }.Concat(Bundles).ToArray() };
            foreach (var version in versions.Split('|'))
                foreach (var platform in Platforms)
                    rows.Add(new[] { "Development", "Staging", "Production", platform, version }.Concat(Bundles.Select(_ => BundleVersionCode)).ToArray());
            return Csv(rows.ToArray());
        }

        string BundleSetting()
        {
            var rows = new List<string[]> { new[] { "Platform", "BundleName", "ProductionUrl", "StagingUrl", "DevelopmentUrl" } };
            foreach (var platform in Platforms)
                foreach (var bundle in Bundles)
                {
                    string prefix = bundleBase + platform + "/" + bundle + "/";
                    rows.Add(new[] { platform, bundle, prefix, prefix, prefix });
                }
            return Csv(rows.ToArray());
        }

        string Compensation()
        {
            string[] texts = { "Title", "Message", "ItemMessage" };
            var header = new List<string> { "CompensateName" };
            header.AddRange(new[] { "EN", "TH" }.SelectMany(lang => texts.Select(t => t + "_" + lang)));
            header.AddRange(new[] { "StartDate", "EndDate", "Token", "Cash", "HealthPack", "MoralePack", "RestPack" });
            var rows = new List<string[]> { header.ToArray() };
            foreach (var c in seed["Compensations"].AsArray())
            {
                var row = new List<string> { (string)c["CompensateName"] };
                for (int lang = 0; lang < 2; lang++) row.AddRange(texts.Select(t => (string)c[t]));
                row.Add(World.Day((int)c["StartDays"]).ToString("yyyy-MM-dd"));
                row.Add(World.Day((int)c["EndDays"]).ToString("yyyy-MM-dd"));
                row.AddRange(new[] { "Token", "Cash", "HealthPack", "MoralePack", "RestPack" }.Select(k => c[k].ToString()));
                rows.Add(row.ToArray());
            }
            return Csv(rows.ToArray());
        }

        /// <summary>Rows are separated by CRLF, with none after the last (the game splits lines on CRLF or CR only); a cell holding a comma is quoted.</summary>
        static string Csv(params string[][] rows) =>
            string.Join("\r\n", rows.Select(r => string.Join(",", r.Select(c => c != null && c.Contains(',') ? "\"" + c + "\"" : c))));

        /// <summary>A bundle file, blank but for a line naming it; the manifest bundle lists the other bundles, one a line.</summary>
        public static byte[] Bundle(string platform, string bundle, string code)
        {
            if (!Bundles.Contains(bundle) || code != BundleVersionCode || !Platforms.Contains(platform)) return null;
            string text = bundle == "build" ? string.Join("\n", Bundles.Where(b => b != "build")) + "\n" : "stand-in bundle " + bundle + " " + platform + " " + code + "\n";
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
