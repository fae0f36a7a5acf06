/// <summary>
/// Reads a settings file where each line pairs a quoted key with a JSON value, and exposes typed
/// getters over the parsed JSON. ParseText fills the key map that every getter reads, so it must
/// run before any lookup. Most getters expect their key and nested fields to exist, while URL,
/// OperatorPayments and GetSurpassLevelPerTimes return an empty result or 0 when the setting is
/// absent.
/// </summary>
public class GameSettings : GUtTable {
    private System.Collections.Generic.Dictionary<string, JSONObject> m_Data = new System.Collections.Generic.Dictionary<string, JSONObject>();
    public GameSettings(string fn) : base(fn) {
    }
    public JSONObject Get(string key) {
        JSONObject value;
        // A missing key gives null, so callers that dereference the result need the key to exist.
        return m_Data.TryGetValue(key, out value) ? value : null;
    }
    public override bool ParseText(string text, bool replace_comma) {
        // Only empty text fails; a file with no usable lines still returns true.
        if (text.Length == 0) {
            return false;
        }
        string[] separators = new string[]{"\r\n"};
        // Only CRLF splits lines, so a file using bare LF arrives as a single line.
        string[] lines = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines) {
            if (line.Length == 0 || line[0] != '"') {
                continue;
            }
            char[] comma = new char[]{','};
            // Splitting at the first comma only keeps any commas inside the JSON value intact.
            string[] fields = line.Split(comma, 2);
            if (fields.Length > 1) {
                char[] trimChars = new char[]{',', '"'};
                for (int k = 0; k < fields.Length; k++) {
                    // Commas and quotes are trimmed from both ends, so the line "SurpassLevel",3,
                    // gives key SurpassLevel and value 3; a JSON string value loses its outer
                    // quotes too.
                    fields[k] = fields[k].Trim(trimChars);
                }
                // A duplicate key is logged as an error and the first value is kept.
                if (m_Data.ContainsKey(fields[0])) {
                    GLib.GUtDebug.Print(string.Format("Duplicate Game Setting ID:{0}", fields[0]), GLib.DebugLevel.Error);
                }
                JSONObject json = new JSONObject(fields[1]);
                if (!m_Data.ContainsKey(fields[0])) {
                    m_Data.Add(fields[0], json);
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Expects PlayerInitialData.card to be an array of arrays; each inner array becomes one list
    /// of card IDs, truncating the JSON numbers to int.
    /// </summary>
    public System.Collections.Generic.List<System.Collections.Generic.List<int>> GetCreatPlayerCards() {
        System.Collections.Generic.List<System.Collections.Generic.List<int>> result = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
        JSONObject initialData = Get("PlayerInitialData");
        JSONObject cards = initialData.GetField("card");
        foreach (JSONObject group in cards.list) {
            System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
            foreach (JSONObject card in group.list) {
                ids.Add((int)card.n);
            }
            result.Add(ids);
        }
        return result;
    }
    /// <summary>
    /// Returns three multipliers: 1 for the plain case, then element 1 of the Good and Excellent
    /// arrays divided by 100, so a Good entry of [10, 150] yields 1.5.
    /// </summary>
    public System.Collections.Generic.List<float> GetFeedCardRatio() {
        System.Collections.Generic.List<float> result = new System.Collections.Generic.List<float>();
        result.Add(1f);
        JSONObject chance = Get("FeedingExpBonusChance");
        JSONObject good = chance.GetField("Good");
        JSONObject ratio = (JSONObject)good.list[1];
        result.Add((float)ratio.n / 100f);
        JSONObject excellent = chance.GetField("Excellent");
        ratio = (JSONObject)excellent.list[1];
        result.Add((float)ratio.n / 100f);
        return result;
    }
    public string GetTrainingTeacherIconName(string dataKey) {
        string iconName;
        JSONObject data = Get(dataKey);
        JSONObject icon = data.GetField("teacherIcon");
        iconName = icon.str;
        return iconName;
    }
    public System.Collections.Generic.List<int> GetTrainingFightCardData(string dataKey) {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        JSONObject data = Get(dataKey);
        JSONObject cards = data.GetField("trainingCards");
        foreach (JSONObject card in cards.list) {
            result.Add((int)card.n);
        }
        return result;
    }
    public int GetTrainingLevelID(string dataKey) {
        int levelID;
        JSONObject data = Get(dataKey);
        JSONObject level = data.GetField("trainingLevelID");
        levelID = (int)level.n;
        return levelID;
    }
    public System.Collections.Generic.List<int> GetTrainingLevelGroupID(string dataKey) {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        JSONObject data = Get(dataKey);
        JSONObject groups = data.GetField("trainingLevelGroupID");
        foreach (JSONObject group in groups.list) {
            result.Add((int)group.n);
        }
        return result;
    }
    public System.Collections.Generic.List<string> GetTrainingMainSteps(string dataKey) {
        System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
        JSONObject data = Get(dataKey);
        JSONObject steps = data.GetField("MainSteps");
        foreach (JSONObject step in steps.list) {
            result.Add(step.str);
        }
        return result;
    }
    /// <summary>
    /// Returns empty only when no URL setting exists; the named field inside it must exist.
    /// </summary>
    public string URL(string key) {
        JSONObject urls = null;
        if (!m_Data.TryGetValue("URL", out urls)) {
            return string.Empty;
        }
        JSONObject url = urls.GetField(key);
        return url.str;
    }
    public int GetAssistReward(string assistType) {
        int reward = 0;
        JSONObject rewards = Get("AssistReward");
        JSONObject value = rewards.GetField(assistType);
        // Convert.ToInt32 rounds to the nearest integer with halves to even, unlike the (int)
        // casts elsewhere: 2.5 gives 2 and 2.7 gives 3.
        reward = System.Convert.ToInt32(value.n);
        return reward;
    }
    /// <summary>
    /// Descends from OperatorPayments to the operator's name, then the platform's name, returning
    /// an empty list if any level is absent.
    /// </summary>
    public System.Collections.Generic.List<Game.PaymentKind> OperatorPayments(Game.OperatorKind op, Game.PlatformKind pl) {
        System.Collections.Generic.List<Game.PaymentKind> result = new System.Collections.Generic.List<Game.PaymentKind>();
        JSONObject payments = Get("OperatorPayments");
        if (payments != null) {
            JSONObject operatorPayments = payments.GetField(op.ToString());
            if (operatorPayments != null) {
                JSONObject platformPayments = operatorPayments.GetField(pl.ToString());
                if (platformPayments != null) {
                    foreach (JSONObject payment in platformPayments.list) {
                        // Names parse case-insensitively; a name matching no PaymentKind member
                        // makes Enum.Parse throw ArgumentException.
                        result.Add((Game.PaymentKind)System.Enum.Parse(typeof(Game.PaymentKind), payment.str, true));
                    }
                }
            }
        }
        return result;
    }
    public int GetSurpassLevelPerTimes() {
        JSONObject surpass = Get("SurpassLevel");
        // A missing SurpassLevel setting gives 0.
        return surpass != null ? System.Convert.ToInt32(surpass.n) : 0;
    }
}
