/// <summary>
/// Names three credit entry layouts: a role with a name, or a header with a description.
/// </summary>
public enum ECreditStyle
{
    RoleWithName,
    HeaderWithDescription,
    OmegaHeaderWithDescription
}
