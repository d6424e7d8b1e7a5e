/*
 * A serializable description of one promoted app as read from the config, plus an install status
 * that AppInstallChecker fills in. The copy constructor builds the promotable copy. It copies
 * every field except status, which stays NONE, and prefixes each image path with a base URL.
 */
using Welrinor;
using System;
using System.Collections.Generic;


[Serializable]
public class PromoApp {
    public PromoApp () {
		iconUrls = new List<string>();
		interstitialUrls = new List<string>();
        rankOrder = 0;
        status = Status.NONE;
    }

    /// <summary>
    /// Chaining to this() gives fresh lists and NONE status before copying, so the source's lists
    /// stay unprefixed. No separator is added: a baseUrl of "dir/" and an item of "a.png" give
    /// "dir/a.png".
    /// </summary>
    public PromoApp(PromoApp copy, string baseUrl) : this() {
		name = copy.name;
		description = copy.description;
        package = copy.package;
		iosId = copy.iosId;
		amazonPackage = copy.amazonPackage;
        iosUrl = copy.iosUrl;
        rankOrder = copy.rankOrder;
        weightage = copy.weightage;
		foreach (var item in copy.iconUrls) {
			this.iconUrls.Add(baseUrl + item);
        }
        foreach (var item in copy.interstitialUrls) {
            this.interstitialUrls.Add(baseUrl + item);
        }
    }
    
    public string name { get; set;}
	public string description { get; set;}
    public string package { get; set; }
	public string iosId { get; set; }

	public string amazonPackage { get; set; }

	public string iosUrl { get; set; }
	public List<string> iconUrls { get; set; }
	public List<string> interstitialUrls { get; set; }
	public int rankOrder { get; set; }
    public int weightage { get; set; }

	public enum Status { NONE = 0, NOT_INSTALLED = 1, INSTALLED = 2 };
	public Status status { get; set; }

	/// <summary>
	/// Gives the JSON form of the app, status included.
	/// </summary>
	public override string ToString () {
		return WelrinorJsonConvert.Serialize(this);
	}
}
