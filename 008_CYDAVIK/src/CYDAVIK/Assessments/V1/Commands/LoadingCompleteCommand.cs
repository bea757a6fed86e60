/*
 * Empty command dispatched when the loading indicator is hidden after loading ends.
 */
using UnityEngine;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands
{
    public class LoadingCompleteCommand : ICommand
    {
    }
}
