using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using nortetix.UI.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace nortetix.UI
{
    /// <summary>
    /// Represents a versatile media player component that can play audio or video
    /// directly within the browser.
    /// </summary>
    public class P11MediaPlayerNative : ComponentBase
    {
        /// <summary>
        /// Gets or sets the single media source URL for the player.
        /// This is a convenience parameter for simple scenarios.
        /// </summary>
        [Parameter]
        public string? Src { get; set; }

        /// <summary>
        /// Gets or sets the type of media to display.
        /// </summary>
        [Parameter]
        public MediaType MediaType { get; set; }

        /// <summary>
        /// Indicates whether the media should start playing automatically. Default is false.
        /// </summary>
        [Parameter]
        public bool Autoplay { get; set; }

        /// <summary>
        /// Gets or sets whether the media should loop back to the beginning once completed.
        /// </summary>
        [Parameter]
        public bool Loop { get; set; }

        /// <summary>
        /// Gets or sets whether the media should be muted by default when loaded.
        /// </summary>
        [Parameter]
        public bool Muted { get; set; }

        /// <summary>
        /// Gets or sets the preload behavior for the media.
        /// </summary>
        [Parameter]
        public PreloadOption Preload { get; set; }

        /// <summary>
        /// Gets or sets a collection of media sources to provide fallbacks and multi-platform support.
        /// This is the recommended way to list different file formats for the same media.
        /// If this collection is empty and Src is provided, Src is used as the only source.
        /// </summary>
        [Parameter]
        public List<MediaSource> Sources { get; set; } = new List<MediaSource>();

        /// <summary>
        /// Captures any unmatched attributes passed to the component.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        /// <summary>
        /// The sources the player renders: Sources, or the single Src when Sources is empty.
        /// </summary>
        private List<MediaSource> _sources = new List<MediaSource>();

        /// <summary>
        /// Ensures Sources are correctly processed whenever the parameters are set.
        /// </summary>
        protected override Task OnParametersSetAsync()
        {
            // Src is only used when no Sources were supplied; if both are given, Sources wins and
            // Src is ignored. This runs on every parameter set and leaves the Sources parameter
            // as passed, so a later change to Src, or an empty Sources passed again, is picked up.
            _sources = Sources;
            if (!string.IsNullOrWhiteSpace(Src))
            {
                // If Sources collection is empty or null, initialize it with the single Src.
                // This ensures backward compatibility and simple usage via Src.
                if (Sources == null || Sources.Count == 0)
                {
                    _sources = new List<MediaSource>
                    {
                        new MediaSource { Src = Src, Type = GetDefaultMimeType(MediaType, Src) }
                    };
                }
            }
            return Task.CompletedTask;
        }

        private string GetDefaultMimeType(MediaType type, string src)
        {
            // For absolute URLs the path comes from Uri so query and fragment are dropped;
            // relative paths are cut at the first '?' or '#'. E.g. "clip.webm?v=2" gives ".webm".
            var path = Uri.TryCreate(src, UriKind.Absolute, out var uri)
                ? uri.LocalPath
                : src.Split('?', '#')[0];
            var extension = Path.GetExtension(path).ToLowerInvariant();
            // An unrecognised extension falls back to mp4 or mpeg per media type, so a wrong type
            // may be declared rather than none.
            return type switch
            {
                MediaType.Video => extension switch
                {
                    ".mp4" => "video/mp4",
                    ".webm" => "video/webm",
                    ".ogg" => "video/ogg",
                    _ => "video/mp4" // Generic fallback for video
                },
                MediaType.Audio => extension switch
                {
                    ".mp3" => "audio/mpeg",
                    ".wav" => "audio/wav",
                    ".ogg" => "audio/ogg",
                    _ => "audio/mpeg" // Generic fallback for audio
                },
                _ => string.Empty // Unknown type will rely on browser default detection
            };
        }

        /// <summary>
        /// Renders a native video or audio element with its sources inside a container.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "nortetix-media-player-native-container");

            if (MediaType == MediaType.Video)
            {
                builder.OpenElement(2, "video");
                // Keyed by its sources, so new sources give a new element that loads them; the
                // browser ignores a changed <source> in a media element that has already loaded.
                builder.SetKey(string.Join(" ", _sources.Select(s => s.Src)));
                builder.AddAttribute(3, "controls");
                // Blazor renders a boolean attribute only when its value is true, so false leaves
                // autoplay, loop and muted absent.
                builder.AddAttribute(4, "autoplay", Autoplay);
                builder.AddAttribute(5, "loop", Loop);
                builder.AddAttribute(6, "muted", Muted);
                // The enum name is lowercased to form the HTML keyword, e.g. Metadata becomes
                // "metadata".
                builder.AddAttribute(7, "preload", Preload.ToString().ToLower());
                // Caller attributes come after the built-in ones, so a caller value with the same
                // name replaces the component's setting.
                builder.AddMultipleAttributes(8, AdditionalAttributes);
                foreach (var source in _sources)
                {
                    builder.OpenElement(9, "source");
                    builder.AddAttribute(10, "src", source.Src);
                    builder.AddAttribute(11, "type", source.Type);
                    builder.CloseElement();
                }
                // Shown only by browsers that do not support the element; supporting browsers try
                // each source in order and ignore this text.
                builder.AddMarkupContent(12, "Your browser does not support the video tag.");
                builder.CloseElement();
            }
            else if (MediaType == MediaType.Audio)
            {
                builder.OpenElement(13, "audio");
                builder.SetKey(string.Join(" ", _sources.Select(s => s.Src)));
                builder.AddAttribute(14, "controls");
                builder.AddAttribute(15, "autoplay", Autoplay);
                builder.AddAttribute(16, "loop", Loop);
                builder.AddAttribute(17, "muted", Muted);
                builder.AddAttribute(18, "preload", Preload.ToString().ToLower());
                builder.AddMultipleAttributes(19, AdditionalAttributes);
                foreach (var source in _sources)
                {
                    builder.OpenElement(20, "source");
                    builder.AddAttribute(21, "src", source.Src);
                    builder.AddAttribute(22, "type", source.Type);
                    builder.CloseElement();
                }
                builder.AddMarkupContent(23, "Your browser does not support the audio tag.");
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(24, "<p class=\"text-danger\">Invalid media type specified. Please use 'Video' or 'Audio'.</p>");
            }

            builder.CloseElement();
        }
    }
}
