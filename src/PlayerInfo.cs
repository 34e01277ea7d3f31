/*
 * Holds a player's profile as read from the Graph response in GetPlayerInfoCallback, with the
 * picture URL taken from picture.data.url. Fields are readonly; the parameterless constructor
 * fills the name, id, gender and picture fields with empty strings.
 */
using System;

public class PlayerInfo {
	public readonly string email;
    public readonly string firstName;
    public readonly string lastName;
	public readonly string fullName;
    public readonly string id;
    public readonly string gender;
    public readonly string urlProfilePic;



    public PlayerInfo() {
        firstName = String.Empty;
        lastName = String.Empty;
        fullName = String.Empty;
        id = String.Empty;
        gender = String.Empty;
        urlProfilePic = String.Empty;
    }

    public PlayerInfo(string email, string firstName, string lastName, string fullName,
        string id, string gender, string urlProfilePic) {
		this.email = email;
        this.firstName = firstName;
        this.lastName = lastName;
        this.fullName = fullName;
        this.id = id;
        this.gender = gender;
        this.urlProfilePic = urlProfilePic;
    }

    /// <summary>
    /// Lists fields in a different order from the constructor, full name first and email last.
    /// </summary>
    public override string ToString() {
        return string.Format("[Name: {0}], [Id: {1}], [Pic: {2}], [First: {3}], [Last: {4}], [Gender: {5}] [Email: {6}]"
            , this.fullName, this.id, this.urlProfilePic, this.firstName, this.lastName, this.gender, this.email
            );
    }
}
