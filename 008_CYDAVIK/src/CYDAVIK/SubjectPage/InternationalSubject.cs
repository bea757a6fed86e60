/*
 * Identifiers for international subject entries, such as free draw, keyboard, English speaking,
 * music and art.
 */
namespace CYDAVIK.SubjectPage
{
    public enum InternationalSubject
    {
        FREE_DRAW_INTERNATIONAL_ID,
        KEYBOARD_INTERNATIONAL_ID,
        SPEAK_ENGLISH_CATEGORY,
        SPEAK_ENGLISH_ALL,
        MUSIC_AND_SONGS_INTERNATIONAL,
        ART_AND_COLORS_INTERNATIONAL
    }
}
