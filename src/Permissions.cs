/// <summary>
/// Holds which of the four requested permissions the player granted, as filled from the permissions
/// response; hasAllFbPermissions is true only when all four are set, which gates the login bonus.
/// </summary>
public class Permissions {
    public readonly bool basic;
    public readonly bool email;
    public readonly bool friends;
    public readonly bool write;

    public Permissions(bool basic, bool email, bool friends, bool write) {
        this.basic = basic;
        this.email = email;
        this.friends = friends;
        this.write = write;
    }

    public bool hasAllFbPermissions() {
        return basic && email && friends && write;
    }

    public override string ToString() {
        return string.Format("[Permissions: [Basic: {0}, Email: {1}, Friends: {2}, Write: {3}]]"
            , this.basic, this.email, this.friends, this.write
            );
    }
}
