using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Microsoft.Maui.Controls;
using SyveRio.ViewModels;
using SyveRio.Helpers;
using SyveRio.Pages.Insurance;
using SyveRio.Pickers;
using SyveRio.Services.SmartCircleService;
using SyveRio.Shared.Models;
using SyveRio.Shared.Response.Card;
using SyveRio.Shared.ViewModels;
using Android.Graphics;
using Android.Net;
using static Android.Provider.Settings;
using Android.App;
using Android.Graphics.Drawables;
using SyveRio.Shared.Models.HealthWellness;

namespace SyveRio.Helpers
{
    public class SaveService
    {

        /// <summary>
        /// The stream is neither read nor disposed here, so the caller keeps ownership of it and
        /// must dispose it.
        /// </summary>
        public void SaveAndView(string filename, String contentType, MemoryStream stream)
        {


        }
    }


}
