// Stand-in for the publisher's update service: it answers the newest published version of a
// product from its own data file, updates.json beside the build (or the file that the
// UPDATE_SERVICE_FILE variable names), which maps product IDs to versions.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PublisherServices
{
    public class UpdateService
    {
        /// <summary>The newest version of the product, or null when none is listed.</summary>
        public string NewestVersion(string productId)
        {
            var file = Environment.GetEnvironmentVariable("UPDATE_SERVICE_FILE") ?? Path.Combine(AppContext.BaseDirectory, "updates.json");
            if (!File.Exists(file))
                return null;
            var versions = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
            return versions.TryGetValue(productId, out var version) ? version : null;
        }
    }
}
