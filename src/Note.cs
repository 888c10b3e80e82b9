/*
 * Holds a serializable note with a type, priority, subject, message and group id. GetCopy builds a
 * new note with the same field values.
 */
using UnityEngine;

[System.Serializable]
public class Note
{
    /// <summary>
    /// Types for notes.
    /// </summary>
    public enum EType
    {
        None = 0,
        Note = 1,
        Blaim = 2,
        Important = 3,
        Urgent = 4,
        ASAP = 5
    }

    #region Fields

    public EType type;
    public float priority;

    public string subject = "Subject";
    public string message = "Text";

    public string groupId = string.Empty;

    #endregion Fields

    #region Methods

    /// <summary>
    /// master must not be null. The copy is a separate Note, so assigning a field on one leaves the
    /// other unchanged.
    /// </summary>
    public static Note GetCopy(Note master)
    {
        Note note = new Note();
        note.subject = master.subject;
        note.message = master.message;
        note.type = master.type;
        note.priority = master.priority;
        note.groupId = master.groupId;
        return note;
    }

    #endregion Methods
}
