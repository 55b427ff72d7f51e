/*
 * Turns a plain-text help body into Bootstrap-styled markup in two passes. Parse splits the text
 * into lines and groups them into a list of blocks. BuildRenderTree then walks that list and emits
 * one element, or one list, per block, with AddInline rendering the bold spans inside each text.
 * The only state carried from line to line is the bullet list Parse is filling, and the regexes
 * are static and shared by every instance. Nothing is cached, so every render parses DocumentBody
 * again.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace pE.Pages
{
    /// <summary>
    /// Shows a help text handed over as plain text, one element a line: "1. Heading" and
    /// "4.1 Heading" lines as headings, "- " lines as bullets, a line that is an image path as the
    /// image, a line that is a URL as a link, any other line as a paragraph. Inside a line
    /// &lt;b&gt;…&lt;/b&gt; and **…** are bold; all other text is shown as it is. Empty lines only
    /// end a bullet list. Language "AR" lays the text out right to left.
    /// </summary>
    public class Help : ComponentBase
    {
        [Parameter] public string DocumentBody { get; set; } = string.Empty;
        [Parameter] public string Language { get; set; } = string.Empty;

        /// <summary>
        /// Group 1 is the number, so "1. Intro" and "4.1 Setup" both match, and so does any line
        /// that opens with a number, a space and more text, such as "3 steps".
        /// </summary>
        private static readonly Regex _heading = new(@"^(\d+(?:\.\d+)*)\.?\s+\S");
        /// <summary>
        /// The whole trimmed line must be one token ending in an image extension, case ignored, so
        /// "img/a.PNG" matches but "see a.png" does not.
        /// </summary>
        private static readonly Regex _image = new(@"^\S+\.(gif|png|jpe?g|webp|svg)$", RegexOptions.IgnoreCase);
        private static readonly Regex _link = new(@"^https?://\S+$", RegexOptions.IgnoreCase);
        /// <summary>
        /// The lazy groups pair each opener with the nearest closer, so "**a** and **b**" yields
        /// two bold parts. Group 1 is the &lt;b&gt; form and group 2 the ** form; an unclosed
        /// marker stays as text.
        /// </summary>
        private static readonly Regex _bold = new(@"<b>(.+?)</b>|\*\*(.+?)\*\*");

        private enum BlockKind { Heading, SubHeading, Bullets, Image, Link, Paragraph }

        /// <summary>
        /// Items is set only for Bullets, whose Text stays empty.
        /// </summary>
        private sealed record Block(BlockKind Kind, string Text, List<string>? Items = null);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each sequence number is a constant tied to its source position and repeats inside
            // the loop; the diff matches sibling elements by their order.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container py-2");
            // Only the exact value "AR" switches to right to left; any other value, empty
            // included, stays left to right.
            builder.AddAttribute(2, "dir", Language == "AR" ? "rtl" : "ltr");

            foreach (var block in Parse(DocumentBody))
            {
                switch (block.Kind)
                {
                    case BlockKind.Heading:
                    case BlockKind.SubHeading:
                        builder.OpenElement(3, block.Kind == BlockKind.Heading ? "h5" : "h6");
                        builder.AddAttribute(4, "class", block.Kind == BlockKind.Heading ? "mt-4 mb-2" : "mt-3 mb-2");
                        AddInline(builder, 5, block.Text);
                        builder.CloseElement();
                        break;

                    case BlockKind.Bullets:
                        builder.OpenElement(6, "ul");
                        builder.AddAttribute(7, "class", "mb-2");
                        // A logical padding, so the bullets indent on the right side in right-to-left.
                        builder.AddAttribute(8, "style", "padding-left: 0; padding-inline-start: 1.5rem;");
                        // Parse creates a Bullets block only together with its first item, so
                        // Items is set and never empty here.
                        foreach (var item in block.Items!)
                        {
                            builder.OpenElement(9, "li");
                            AddInline(builder, 10, item);
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        break;

                    case BlockKind.Image:
                        builder.OpenElement(11, "img");
                        builder.AddAttribute(12, "src", block.Text);
                        // The alt text is the file name without folder or extension:
                        // "img/step_1.png" gives "step_1".
                        builder.AddAttribute(13, "alt", Path.GetFileNameWithoutExtension(block.Text));
                        builder.AddAttribute(14, "class", "img-fluid rounded border d-block my-2");
                        builder.AddAttribute(15, "loading", "lazy");
                        builder.CloseElement();
                        break;

                    case BlockKind.Link:
                        builder.OpenElement(16, "p");
                        builder.AddAttribute(17, "class", "mb-2");
                        builder.OpenElement(18, "a");
                        builder.AddAttribute(19, "href", block.Text);
                        builder.AddAttribute(20, "target", "_blank");
                        builder.AddAttribute(21, "rel", "noopener noreferrer");
                        builder.AddAttribute(22, "class", "text-break");
                        // The URL is also the visible link text; text-break lets a long one wrap.
                        builder.AddContent(23, block.Text);
                        builder.CloseElement();
                        builder.CloseElement();
                        break;

                    default:
                        builder.OpenElement(24, "p");
                        builder.AddAttribute(25, "class", "mb-1");
                        AddInline(builder, 26, block.Text);
                        builder.CloseElement();
                        break;
                }
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The text with its bold parts in b elements, in a region of its own so that its
        /// sequence numbers don't clash with the caller's.
        /// </summary>
        private static void AddInline(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            int position = 0;
            // "a <b>x</b> y" is rendered as the text "a ", a b element holding "x", and the text "
            // y".
            foreach (Match match in _bold.Matches(text))
            {
                if (match.Index > position)
                {
                    // This adds the plain text between the previous match, or the start, and this
                    // match.
                    builder.AddContent(0, text[position..match.Index]);
                }
                builder.OpenElement(1, "b");
                builder.AddContent(2, match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
                builder.CloseElement();
                position = match.Index + match.Length;
            }
            if (position < text.Length)
            {
                // This adds the plain text after the last match, or the whole text when nothing
                // matched.
                builder.AddContent(3, text[position..]);
            }
            builder.CloseRegion();
        }

        private static List<Block> Parse(string? body)
        {
            var blocks = new List<Block>();
            // A null, empty or whitespace-only body gives no blocks, so only the empty container
            // div is rendered.
            if (string.IsNullOrWhiteSpace(body))
            {
                return blocks;
            }

            List<string>? bullets = null;
            // Splitting on \n and trimming each line also drops a trailing \r, so text with CRLF
            // line ends parses the same way.
            foreach (var rawLine in body.Split('\n'))
            {
                var line = rawLine.Trim();
                if (line.StartsWith("- "))
                {
                    if (bullets == null)
                    {
                        bullets = new List<string>();
                        // The block holds this same list object, so bullet lines added later still
                        // land in this block.
                        blocks.Add(new Block(BlockKind.Bullets, string.Empty, bullets));
                    }
                    // "- step one" becomes "step one".
                    bullets.Add(line[2..].Trim());
                    continue;
                }

                // Any line that is not a bullet, empty or not, ends the current list, so the next
                // "- " line starts a new Bullets block.
                bullets = null;
                if (line.Length == 0)
                {
                    continue;
                }

                var heading = _heading.Match(line);
                if (heading.Success)
                {
                    // "4.1 ..." is a subsection of "4. ...".
                    blocks.Add(new Block(heading.Groups[1].Value.Contains('.') ? BlockKind.SubHeading : BlockKind.Heading, line));
                }
                else if (_image.IsMatch(line))
                {
                    // The image test comes before the link test, so a URL ending in ".png" is
                    // shown as an image rather than a link.
                    blocks.Add(new Block(BlockKind.Image, line));
                }
                else if (_link.IsMatch(line))
                {
                    blocks.Add(new Block(BlockKind.Link, line));
                }
                else
                {
                    blocks.Add(new Block(BlockKind.Paragraph, line));
                }
            }
            return blocks;
        }
    }
}
