/*
 * Keeps a persistent cache of prize details keyed by prize id, stored as one JSON string in
 * PlayerPrefs. The collection is loaded lazily on first access and looked up by
 * RequestCachedPrizeDetails. It is filled from ATNetwork only on a cache miss, after which the
 * whole collection is written back. Clear drops both the stored string and the in-memory copy, so
 * the next access reloads from an empty key and starts fresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ATPrizeDepot : Singleton<ATPrizeDepot> {

    private const string PrizeCollectionKeyName = "PrizeCollection";

    private Dictionary<string, GetPrizeDetailsResponse> prizeCollection;

    /// <summary>
    /// Lazy accessor: a missing or unparsable stored value leaves the field null after Load, so an
    /// empty dictionary is substituted and callers never get null.
    /// </summary>
    private Dictionary<string, GetPrizeDetailsResponse> PrizeCollection {
        get {
            if (prizeCollection == null) {
                Load();
            }

            if (prizeCollection == null) {
                prizeCollection = new Dictionary<string, GetPrizeDetailsResponse>();
            }

            return prizeCollection;
        }
        set { prizeCollection = value; }
    }

    /// <summary>
    /// Holds the prizes as an array because JsonUtility serializes arrays of serializable types but
    /// not dictionaries.
    /// </summary>
    [Serializable]
    private struct PrizesContainer {
        public GetPrizeDetailsResponse[] prizes;

        public Dictionary<string, GetPrizeDetailsResponse> ToDictionary() {
            var dict = new Dictionary<string, GetPrizeDetailsResponse>();
            if (prizes != null) {
                for (int i = 0, k = prizes.Length; i < k; i++) {
                    // If a prizeId repeats, the later entry replaces the earlier one.
                    dict[prizes[i].prizeId] = prizes[i];
                }
            }

            return dict;
        }
        
        public PrizesContainer FromDictionary(Dictionary<string, GetPrizeDetailsResponse> prizeCollection) {
            prizes = new GetPrizeDetailsResponse[prizeCollection.Count];
            var index = 0;
            foreach (var value in prizeCollection.Values) {
                prizes[index++] = value;
            }
            
            return this;
        }
        
        public string ToJson() {
            return JsonUtility.ToJson(this);
        }

        public PrizesContainer FromJson(string json) {
            return JsonUtility.FromJson<PrizesContainer>(json);
        }
    }

    private void Awake() {
        Immortalize();
    }

    private void Load() {
        var json = PlayerPrefs.GetString(PrizeCollectionKeyName, string.Empty);
        if (json.HasValue()) {
            // Parse failures are caught and ignored; the field stays null and the getter falls
            // back to an empty collection.
            try {
                prizeCollection = new PrizesContainer().FromJson(json).ToDictionary();
            } catch {
                
            }
        }
    }
    
    private void Save() {
        // Reads the field directly; RequestCachedPrizeDetails has already gone through the getter
        // before calling this, so the field is non-null there.
        PlayerPrefs.SetString(PrizeCollectionKeyName, new PrizesContainer().FromDictionary(prizeCollection).ToJson());
    }

    public void Clear() {
        PlayerPrefs.DeleteKey(PrizeCollectionKeyName);
        prizeCollection = null;
    }

    public GetPrizeDetailsResponse[] GetPrizes() {
        // Keys are copied first and then each value is looked up, giving an array in the
        // dictionary's enumeration order.
        var enumerator = PrizeCollection.GetEnumerator();
        var keys = new string[PrizeCollection.Count];
        int index = 0;
        
        while (enumerator.MoveNext()) {
            keys[index++] = enumerator.Current.Key;
        }
        
        var arr = new GetPrizeDetailsResponse[PrizeCollection.Count];

        for (int i = 0, k = arr.Length; i < k; i++) {
            arr[i] = PrizeCollection[keys[i]];
        }
        return arr;
    }

    public GetPrizeDetailsResponse GetPrizeDetails(string prizeId) {
        if (PrizeCollection.ContainsKey(prizeId) && PrizeCollection[prizeId] != null) {
            return PrizeCollection[prizeId];
        }

        return null;
    }

    public void RequestCachedPrizeDetails(string prizeId, Action<GetPrizeDetailsResponse> onComplete) {
        var cachedPrizeDetails = GetPrizeDetails(prizeId);

        if (cachedPrizeDetails != null) {
            onComplete(cachedPrizeDetails);
        } else {
            Singleton<ATNetwork>.Instance.GetPrizeDetails(prizeId, pdr => {
                if (pdr != null) {
                    PrizeCollection[pdr.prizeId] = pdr;
                }
                
                // Saves even when the response is null, and onComplete receives that null as well.
                Save();
                onComplete(pdr);
            });
        }
    }
}
