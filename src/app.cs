/*
 * Turns feed and outline XML into ArrayList structures, downloads text over HTTP, and provides two
 * small forms for notifications and start-up progress. XmlFormatter parses a feed string by
 * probing formats in turn: an un-namespaced rss root, then RDF under the RSS 1.0 namespace, then
 * RDF under the 0.9 namespace, then Atom. It reports failure through a null result and the ref
 * errMsg string, and it walks OPML outlines recursively into OpmlOutlineCategory and
 * OpmlOutlineContent trees. WebFetch downloads text either in one static call or in a constructor
 * that streams the body in chunks while writing progress into a control's caption. Both fetch
 * paths set GlobalProxySelection.Select, so each call also changes the process-wide default proxy.
 */
namespace BlogExpress
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
    using System.IO;
    using System.Xml;
    using System.Net;
    using System.Threading;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Rss2Info and Rss2Array are static and parse a string already in memory, while Opml2Array is
    /// an instance method that reads a stream and recurses through the private OpmlOutline2Array.
    /// </summary>
    public class XmlFormatter {
        /// <summary>
        /// Returns the channel's title, link and description at indices 0, 1 and 2, or null with
        /// errMsg set when the XML cannot be loaded or no known format yields the required
        /// elements. A root not named rss is probed as RDF with the RSS 1.0 namespace, then RDF
        /// with the 0.9 namespace, then Atom. Each attempt reuses one namespace manager with its
        /// prefixes rebound.
        /// </summary>
        public static ArrayList Rss2Info(String XmlStr, ref String errMsg) {
            ArrayList resultInfo = new ArrayList();
            XmlDocument xDoc = new XmlDocument();
            // Clearing the resolver stops LoadXml from fetching any external DTD or entity that
            // the feed refers to.
            xDoc.XmlResolver = null;
            try {
                // Any load failure stores its message in errMsg and nulls xDoc, which becomes a
                // null return further down.
                xDoc.LoadXml(XmlStr);
            }

            catch (XmlException xe) {
                errMsg = xe.Message;
                xDoc = null;
            }

            catch (Exception e) {
                errMsg = e.Message;
                xDoc = null;
            }

            if (xDoc != null) {
                // DocumentElement.Name is the qualified name, so only an un-prefixed rss root
                // takes this branch. Every other root goes to the namespace probes.
                if (xDoc.DocumentElement.Name == "rss") {
                    try {
                        // SelectSingleNode gives null for a missing element, so InnerText throws,
                        // and the catch turns any missing title, link or description into a
                        // rejected feed.
                        resultInfo.Add(xDoc.SelectSingleNode("rss/channel/title").InnerText);
                        resultInfo.Add(xDoc.SelectSingleNode("rss/channel/link").InnerText);
                        resultInfo.Add(xDoc.SelectSingleNode("rss/channel/description").InnerText);
                    }
                    catch {
                        errMsg = "This feed is not a valid RSS document. It doesn't have all required elements.";
                        return null;
                    }

                    // Only title and link are flattened here: every CR, LF and tab is removed, so
                    // "My\r\n\tBlog" becomes "MyBlog". The description keeps its line breaks in
                    // this branch.
                    resultInfo[0]=Regex.Replace((String) resultInfo[0],"[\r\n\t]","");
                    resultInfo[1]=Regex.Replace((String) resultInfo[1],"[\r\n\t]","");
                }
                else {
                    // isRSS stays true only if all three RSS 1.0 channel elements were found, and
                    // in that case nothing else is tried.
                    bool isRSS=true;
                    bool isAtom=false;
                    // The prefixes bound here are aliases for the XPath below only. The feed may
                    // use prefixes of its own, since matching is by namespace URI.
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                    nsmgr.AddNamespace("rdf","http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                    nsmgr.AddNamespace("rss","http://purl.org/rss/1.0/");
                    try {
                        resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:title", nsmgr).InnerText);
                        resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:link", nsmgr).InnerText);
                        resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:description", nsmgr).InnerText);
                    }
                    catch {
                        isRSS=false;
                        // Rebinding the rss prefix to the 0.9 namespace lets the same three XPath
                        // strings be tried again unchanged.
                        nsmgr.RemoveNamespace("rss","http://purl.org/rss/1.0/");
                        nsmgr.AddNamespace("rss","http://my.netscape.com/rdf/simple/0.9/");
                    }
                    if (!isRSS) {
                        try {
                            resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:title", nsmgr).InnerText);
                            resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:link", nsmgr).InnerText);
                            resultInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:description", nsmgr).InnerText);
                        }
                        catch {
                            isAtom=true;
                            // For Atom the rdf and rss prefixes are dropped and only atom is
                            // bound, so from here on only atom: paths resolve.
                            nsmgr.RemoveNamespace("rdf","http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                            nsmgr.RemoveNamespace("rss","http://my.netscape.com/rdf/simple/0.9/");
                            nsmgr.AddNamespace("atom","http://purl.org/atom/ns#");
                        }

                        if (isAtom) {
                            try {
                                resultInfo.Add(xDoc.SelectSingleNode("atom:feed/atom:title", nsmgr).InnerText);

                                bool foundAlt=false;
                                // Every atom:link is read for its rel attribute, so a link without
                                // rel throws, and the catch below then rejects the whole feed.
                                XmlNodeList nodeList = xDoc.SelectNodes("atom:feed/atom:link", nsmgr);
                                foreach(XmlNode node in nodeList) {
                                    // The first rel="alternate" link is the feed's web page. An
                                    // Atom feed without one gets an empty link, so the
                                    // description stays at index 2.
                                    if (!foundAlt && node.Attributes.GetNamedItem("rel").InnerText == "alternate") {
                                        resultInfo.Add(node.Attributes.GetNamedItem("href").InnerText);
                                        foundAlt=true;
                                    }
                                }
                                if (!foundAlt) {
                                    resultInfo.Add(String.Empty);
                                }
                            }
                            catch {
                                errMsg="This feed is not a valid RSS or Atom. It doesn't have all required elements.";
                                return null;
                            }
                            try {
                                // The tagline is optional: a missing one gives an empty
                                // description rather than a failure, so an Atom result still ends
                                // up with three entries.
                                resultInfo.Add(xDoc.SelectSingleNode("atom:feed/atom:tagline", nsmgr).InnerText);
                            }
                            catch {
                                resultInfo.Add(String.Empty);
                            }
                        }
                    }

                    // In the RDF and Atom paths all three entries are flattened, the description
                    // included.
                    resultInfo[0]=Regex.Replace((String) resultInfo[0],"[\r\n\t]","");
                    resultInfo[1]=Regex.Replace((String) resultInfo[1],"[\r\n\t]","");
                    resultInfo[2]=Regex.Replace((String) resultInfo[2],"[\r\n\t]","");
                }
            }
            else
                return null;
            return resultInfo;
        }



        // Create a XmlDocument from given String;
        // return file structure as an ArrayList
        public static ArrayList Rss2Array(String XmlStr, ref String errMsg) {
            // Result layout: index 0 is a channel list of eight strings (title, link, description,
            // pubDate, lastBuildDate, ttl, image URL, textInput). Index 1, added when the item
            // query returns a list, is an ArrayList of ItemContent, one per item or entry. Null
            // comes back with errMsg set when loading fails or the channel lacks a required
            // element, and the probing order matches Rss2Info.
            ArrayList result = new ArrayList();
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            try {
                xDoc.LoadXml(XmlStr);
            }
            catch(XmlException xe) {
                errMsg = xe.Message;
                xDoc=null;
            }
            catch (Exception e) {
                errMsg = e.Message;
                xDoc=null;
            }

            if (xDoc!=null) {
                if (xDoc.DocumentElement.Name=="rss") {
                    // Built-in file channel information
                    ArrayList channelInfo = new ArrayList();
                    String lastBuildDate=String.Empty, pubDate=String.Empty, ttl=String.Empty,
                        image=String.Empty, textInput=String.Empty;
                    try {
                        // XmlNodeList's indexer yields null when nothing matched, so InnerText
                        // throws and the catch rejects the feed. Only the first match of each
                        // element is used.
                        channelInfo.Add(xDoc.SelectNodes("rss/channel/title")[0].InnerText);
                        channelInfo.Add(xDoc.SelectNodes("rss/channel/link")[0].InnerText);
                        channelInfo.Add(xDoc.SelectNodes("rss/channel/description")[0].InnerText);
                    }
                    catch {
                        errMsg="This feed is not a valid RSS document. It doesn't have all required elements.";
                        return null;
                    }
					// Missing-title fallback: with both title and description empty, the
					// description becomes "Untitled" and is copied to the title. With title "" and
					// description "Daily notes", the title becomes "Daily notes". This runs before
					// the flattening, so a copied description loses its CR, LF and tabs in the
					// title.
					if ((String) channelInfo[0] == string.Empty && (String) channelInfo[2] == string.Empty)
						channelInfo[2] = "Untitled";
					if ((String) channelInfo[0] == string.Empty)
						channelInfo[0] = channelInfo[2];

                    channelInfo[0]=Regex.Replace((String) channelInfo[0],"[\r\n\t]","");
                    channelInfo[1]=Regex.Replace((String) channelInfo[1],"[\r\n\t]","");
                    // Each optional channel element defaults to empty, and the Adds run in a fixed
                    // order, so these values land at indices 3 to 7 whether or not the element
                    // exists.
                    try {
                        pubDate = xDoc.SelectNodes("rss/channel/pubDate")[0].InnerText;
                    }
                    catch {}
                    channelInfo.Add(pubDate);

                    try {
                        lastBuildDate = xDoc.SelectNodes("rss/channel/lastBuildDate")[0].InnerText;
                    }
                    catch {}
                    channelInfo.Add(lastBuildDate);

                    try {
                        ttl = xDoc.SelectNodes("rss/channel/ttl")[0].InnerText;
                    }
                    catch {}
                    channelInfo.Add(ttl);

                    try {
                        // Only the url child of image is kept. The textInput read below takes the
                        // concatenated text of all its children.
                        image = xDoc.SelectNodes("rss/channel/image/url")[0].InnerText;
                    }
                    catch {}
                    channelInfo.Add(image);

                    try {
                        textInput = xDoc.SelectNodes("rss/channel/textInput")[0].InnerText;
                    }
                    catch {}
                    channelInfo.Add(textInput);
                    result.Add(channelInfo);

                    // Built-in channel items
                    XmlNodeList itemNL = null;
                    try {
                        itemNL = xDoc.SelectNodes("rss/channel/item");
                    }
                    catch {}
                    if (itemNL!=null) {
                        ArrayList itemInfo = new ArrayList();

                        // The item fields are declared once outside the loop and reset to empty at
                        // the top of each pass, so a value found in one item cannot carry over
                        // into the next.
                        String title= null, linkForItem=null, description=null,
                            author=null, comments=null, guid=null, RSSpubDate=null;
                        foreach(XmlNode item in itemNL) {
                            // Set the value of the properties of an RSS item to
                            // empty string first. If an RSS item doesn't have any
                            // of the proerties, put the empty string in the file structure
                            title = String.Empty;
                            linkForItem = String.Empty;
                            description = String.Empty;
                            author = String.Empty;
                            comments = String.Empty;
                            guid = String.Empty;
                            RSSpubDate = String.Empty;

                            try {
                                title=item.SelectSingleNode("title").InnerText;
                            }
                            catch {}
                            try {
                                linkForItem=item.SelectSingleNode("link").InnerText;
                            }
                            catch {}
                            try {
                                description=item.SelectSingleNode("description").InnerText;
                            }
                            catch {}
                            try {
                                author=item.SelectSingleNode("author").InnerText;
                            }
                            catch {}
                            try {
                                comments=item.SelectSingleNode("comments").InnerText;
                            }
                            catch {}
                            try {
                                guid=item.SelectSingleNode("guid").InnerText;
                            }
                            catch {}
                            try {
                                RSSpubDate=item.SelectSingleNode("pubDate").InnerText;
                            }
                            catch {}

                            // Create an ItemContent instance as an data structure to
                            // put in the ArrayList for an item
                            ItemContent itm = new ItemContent(title,linkForItem,description,
                                author,comments,guid,RSSpubDate,true);

                            // Put an ItemContent item into the ArrayList 'ItemInfo'
                            itemInfo.Add(itm);
                        }
                        // The item list is added as index 1 even when it is empty.
                        result.Add(itemInfo);
                    }
                }
                else {
                    //Built-in file channel information
                    ArrayList channelInfo = new ArrayList();
                    // In this branch image is the only optional channel value actually read;
                    // textInput stays empty.
                    String image=String.Empty, textInput=String.Empty;
                    // Firstly we support RSS, then Atom
                    // Weblogs compatible with RSS 1.0, and so the elements in RSS file
                    // all begin with the name space 'rss'
                    bool isRss=true;
                    bool isAtom=false;


                    XmlNodeList itemNL=null;

                    // Set the three child node of Xml Node 'rdf', since RDF
                    // is required for namespaces, while RSS may be weblogs for other
                    // format which use different namespaces

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
                    nsmgr.AddNamespace("rdf","http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                    nsmgr.AddNamespace("rss","http://purl.org/rss/1.0/");
                    // First try RSS 1.0. A missing element can leave earlier Adds in channelInfo,
                    // and the Clear calls below discard them before the next attempt.
                    try {
                        channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:title", nsmgr).InnerText);
                        channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:link", nsmgr).InnerText);
                        channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:description", nsmgr).InnerText);
                    }
                        // If we do not find the channel title in RSS format,
                        // remove the namespace 'rss' from manager, and try
                        // RSS 0.9
                    catch {
                        isRss=false;
                        nsmgr.RemoveNamespace("rss","http://purl.org/rss/1.0/");
                        nsmgr.AddNamespace("rss","http://my.netscape.com/rdf/simple/0.9/");
                    }
                    if (!isRss) {
                        try {
                            // Clearing removes entries left by the failed RSS 1.0 attempt, so the
                            // title lands at index 0 again.
                            channelInfo.Clear();
                            channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:title", nsmgr).InnerText);
                            channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:link", nsmgr).InnerText);
                            channelInfo.Add(xDoc.SelectSingleNode("rdf:RDF/rss:channel/rss:description", nsmgr).InnerText);
                        }
                        //It's still not RDF
                        catch {
                            isAtom=true;
                            // Replace all name space with Atom
                            nsmgr.RemoveNamespace("rdf","http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                            nsmgr.RemoveNamespace("rss","http://my.netscape.com/rdf/simple/0.9/");
                            nsmgr.AddNamespace("atom","http://purl.org/atom/ns#");
                        }


                        if (isAtom) {
                            // Try to read element from Atom
                            try {
                                // Same for the failed 0.9 attempt, before Atom values are added.
                                channelInfo.Clear();
                                channelInfo.Add(xDoc.SelectSingleNode("atom:feed/atom:title", nsmgr).InnerText);

                                bool foundAlt=false;
                                XmlNodeList nodeList = xDoc.SelectNodes("atom:feed/atom:link", nsmgr);
                                foreach(XmlNode node in nodeList) {
                                    // Only the first alternate link is taken, so the positions
                                    // after it never shift.
                                    if (!foundAlt && node.Attributes.GetNamedItem("rel").InnerText == "alternate") {
                                        channelInfo.Add(node.Attributes.GetNamedItem("href").InnerText);
                                        foundAlt=true;
                                    }
                                }
                                // With no alternate link an empty string keeps index 1 filled, so
                                // the tagline still lands at index 2.
                                if (!foundAlt) {
                                    channelInfo.Add(String.Empty);
                                    Console.WriteLine("nope");
                                }
                            }
                            //It's not Atom as well. No more guesses. We cannot accept
                            //this XML format. Return null and give users meaningful error msg
                            catch {
                                isAtom=false;
                                errMsg="This feed is not a valid RSS or Atom. It doesn't have all required elements.";
                                return null;
                            }
                            try {
                                // A missing tagline gives an empty description, so the channel
                                // still has three entries before the padding below.
                                channelInfo.Add(xDoc.SelectSingleNode("atom:feed/atom:tagline", nsmgr).InnerText);
                            }
                            catch {
                                channelInfo.Add(String.Empty);
                            }
                        }
                    }

                    //Remove line feed, tab, and carriage return
                    channelInfo[0]=Regex.Replace((String) channelInfo[0],"[\r\n\t]","");
                    channelInfo[1]=Regex.Replace((String) channelInfo[1],"[\r\n\t]","");
                    channelInfo[2]=Regex.Replace((String) channelInfo[2],"[\r\n\t]","");


                    // These fill pubDate, lastBuildDate and ttl with empty strings, giving the
                    // same eight-slot layout as the rss branch.
                    channelInfo.Add(String.Empty);
                    channelInfo.Add(String.Empty);
                    channelInfo.Add(String.Empty);


                    //The following content only exist in RSS 1.0
                    //image url and textInput
                    try {
                        // In the Atom path the rdf and rss prefixes are no longer bound, so this
                        // query throws and the catch leaves image empty. For RSS 0.9 the rss
                        // prefix points at the 0.9 namespace.
                        image = xDoc.SelectSingleNode("rdf:RDF/rss:image/rss:url", nsmgr).InnerText;
                    }
                    catch {}
                    channelInfo.Add(image);
                    channelInfo.Add(textInput);

                    result.Add(channelInfo);

                    // RDF items sit beside the channel directly under rdf:RDF, while Atom entries
                    // are children of feed. The isAtom flag set during probing picks which query
                    // runs.
                    itemNL = null;
                    if (!isAtom) {
                        // Built-in XmlDocument item channel
                        try {
                            itemNL = xDoc.SelectNodes("rdf:RDF/rss:item", nsmgr);
                        }
                        catch {}
                    }
                    else {
                        try {
                            itemNL = xDoc.SelectNodes("atom:feed/atom:entry", nsmgr);
                        }
                        catch {}
                    }
                    if (itemNL!=null) {
                        ArrayList itemInfo = new ArrayList();

                        // author, comments, guid and date are never assigned in this branch, so
                        // every item gets empty strings for them.
                        String title= null, linkForItem=null, description=null,
                            author=String.Empty, comments=String.Empty, guid=String.Empty, date=String.Empty;

                        foreach(XmlNode item in itemNL) {
                            // Set the value of the properties of an RSS item to
                            // empty string first. If an RSS item doesn't have any
                            // of the proerties, put the empty string in the file structure
                            title = String.Empty;
                            linkForItem = String.Empty;
                            description = String.Empty;

                            try {
                                if (!isAtom)
                                    title=item.SelectSingleNode("rss:title", nsmgr).InnerText;
                                else
                                    title=item.SelectSingleNode("atom:title", nsmgr).InnerText;
                            }
                            catch {}
                            try {
                                if (!isAtom)
                                    linkForItem=item.SelectSingleNode("rss:link", nsmgr).InnerText;
                                else {
                                    // For an Atom entry every link is scanned, and each
                                    // rel="alternate" one overwrites the one before, so the last
                                    // alternate link wins. A link without rel throws and leaves
                                    // whatever was already found.
                                    XmlNodeList linkNL = item.SelectNodes("atom:link", nsmgr);
                                    foreach(XmlNode linkNode in linkNL) {
                                        if (linkNode.Attributes.GetNamedItem("rel").InnerText == "alternate") {
                                            linkForItem=linkNode.Attributes.GetNamedItem("href").InnerText;
                                        }
                                    }
                                }
                            }
                            catch {}
                            // For RSS 1.0 a missing description throws NullReferenceException, and
                            // with isAtom false the handler below leaves it empty.
                            try {
                                if (!isAtom)
                                    description=item.SelectSingleNode("rss:description", nsmgr).InnerText;
                                else
                                    description=item.SelectSingleNode("atom:content", nsmgr).InnerText;
                            }
                            //If <atom:content> node doesn't exist, use
                            // <atom:summary> node instead
                            catch (NullReferenceException) {
                                // A missing atom:content gives a null node, and that lands here,
                                // so the summary's text is used instead. Because description was
                                // reset to empty for this item, the check is true only when no
                                // content was assigned. An entry with neither keeps it empty.
                                if (isAtom && description=="" && item.SelectSingleNode("atom:summary", nsmgr) != null) {
                                    description=item.SelectSingleNode("atom:summary", nsmgr).InnerText;
                                }
                            }
                            catch {
                                // Any other exception during an Atom read takes the summary's
                                // markup (InnerXml) rather than its text.
                                if (isAtom && description=="") {
                                    description=item.SelectSingleNode("atom:summary", nsmgr).InnerXml;
                                }
                            }
                            // Create an ItemContent instance as an data structure to
                            // put in the ArrayList for an item
                            ItemContent itm = new ItemContent(title,linkForItem,description,
                                author,comments,guid,date,true);

                            // Put an ItemContent item into the ArrayList 'ItemInfo'
                            itemInfo.Add(itm);
                        }
                        // As in the rss branch, the list goes in at index 1 even when no items
                        // were found.
                        result.Add(itemInfo);
                    }

                }
            }
            else
                return null;
            return result;
        }

        // Function to process outlines recursively
        // Called by function 'Opml2Array'
        private ArrayList OpmlOutline2Array (XmlNodeList xnl) {
            // Each outline becomes either an OpmlOutlineCategory, whose al holds its nested
            // outlines converted by a recursive call, or an OpmlOutlineContent for a feed; results
            // keep document order. An outline whose type is neither category nor rss, for example
            // type="link", is skipped along with everything nested in it.
            ArrayList result = new ArrayList();

            foreach(XmlNode node in xnl) {
                // First determine if the node has a type
                String typeValue = null;
                try {
                    // GetNamedItem returns null for a missing attribute, so reading Value throws,
                    // and the catch treats an untyped outline as a category.
                    typeValue=node.Attributes.GetNamedItem("type").Value;
                }
                    //If not, then it is a "category"
                catch {
                    typeValue="category";
                }
                if (typeValue=="category") {
                    try {
                        // Reading Value throws when xmlUrl is absent, so this test really checks
                        // presence: an untyped outline that carries an xmlUrl attribute is taken
                        // as a feed.
                        if (node.Attributes.GetNamedItem("xmlUrl").Value!=null) {
                            typeValue="rss";
                        }
                    }
                    catch {}
                }
                if (typeValue=="category") {
                    OpmlOutlineCategory categoryNode = new OpmlOutlineCategory();
                    try {
                        categoryNode.text=node.Attributes.GetNamedItem("text").Value;
                    }
                    catch {
                        categoryNode.text="Untitled";
                    }

                    XmlNodeList itemNL;
                    try {
                        // The recursion converts the child outline elements, so categories can
                        // nest to any depth.
                        itemNL = node.SelectNodes("outline");
                    }
                    catch {
                        itemNL = null;
                    }
                    if (itemNL!=null)
                        categoryNode.al=OpmlOutline2Array(itemNL);
                    else
                        categoryNode.al=null;

                    result.Add(categoryNode);
                }
                else if (typeValue=="rss") {
                    OpmlOutlineContent contentNode = new OpmlOutlineContent();
                    // Name order: the text attribute, else title, else "Untitled". The finally
                    // then also maps an empty text to "Untitled", so text="" yields "Untitled",
                    // and a missing text with title="Blog" yields "Blog".
                    try {
                        try {
                            contentNode.text=node.Attributes.GetNamedItem("text").Value;
                        }
                        catch {
                            contentNode.text=node.Attributes.GetNamedItem("title").Value;
                        }
                    }
                    catch {
                        contentNode.text="Untitled";
                    }
                    finally {
                        if (contentNode.text == String.Empty) {
                            contentNode.text="Untitled";
                        }
                    }

                    // description, htmlUrl and xmlUrl are optional and keep their empty defaults
                    // when absent.
                    try {
                        contentNode.description=node.Attributes.GetNamedItem("description").Value;
                    }
                    catch {}
                    try {
                        contentNode.htmlUrl=node.Attributes.GetNamedItem("htmlUrl").Value;
                    }
                    catch {}
                    try {
                        contentNode.xmlUrl=node.Attributes.GetNamedItem("xmlUrl").Value;
                    }
                    catch {}

                    // An outline with no feed address is left out.
                    if(contentNode.xmlUrl!=String.Empty) {
                        result.Add(contentNode);
                    }
                }
            }
            return result;
        }

        // Load OPML from a given stream
        // Create an XmlDocument, then construct an ArrayList to hold the tree structure
        public ArrayList Opml2Array(Stream opmlStream, ref String errMsg) {
            // Returns the converted top-level outlines under opml/body. It returns null when the
            // stream cannot be loaded (errMsg set), when the root element is not opml (errMsg
            // unchanged), or when the outline query fails.
            ArrayList result;
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            try {
                xDoc.Load(opmlStream);
            }
            catch (Exception e) {
                errMsg = e.Message;
                xDoc=null;
            }
            if (xDoc!=null) {
                if (xDoc.DocumentElement.Name=="opml") {
                    XmlNodeList nodeList = null;
                    try {
                        nodeList = xDoc.SelectNodes("opml/body/outline");
                    }
                    catch (Exception e) {
                        errMsg = e.Message;
                    }
                    if (nodeList!=null)
                        result=OpmlOutline2Array(nodeList);
                    else
                        return null;
                    return result;
                }
                else
                    return null;
            }
            else
                return null;
        }
    }

    // The two classes to define OPML format
    public class OpmlOutlineCategory {
        public String text = String.Empty;
        /// <summary>
        /// The nested outlines of this category as built by OpmlOutline2Array, mixing
        /// OpmlOutlineCategory and OpmlOutlineContent objects.
        /// </summary>
        public ArrayList al=null;
    }
    /// <summary>
    /// Fields start empty, so attributes missing from the OPML read as "" rather than null.
    /// OpmlOutline2Array drops any instance whose xmlUrl stays empty.
    /// </summary>
    public class OpmlOutlineContent {
        public String text = String.Empty;
        public String description = String.Empty;
        public String htmlUrl = String.Empty;
        public String xmlUrl = String.Empty;
    }

    /// <summary>
    /// Two ways to download a URI as text. The static Fetch returns the body or null. The
    /// constructor streams the body into Text, reports each stage through a control's Text, and
    /// honours a last-modified date.
    /// </summary>
    public class WebFetch {
        /// <summary>
        /// Reads the whole response body as a string, or returns null on any failure, since the
        /// bare catch swallows every exception. With a proxyUri the request goes through that proxy
        /// and bypasses it for local addresses (the true argument). Without one, an empty proxy
        /// forces a direct connection.
        /// </summary>
        public static String Fetch(Uri uri, Uri proxyUri){
            String mainContent=null;
            try
            {
                // Initialize an HttpWebRequest for the current URI.
                HttpWebRequest webReq = (HttpWebRequest) WebRequest.Create(uri);
                if(proxyUri!=null) {
					WebProxy proxyObject=new WebProxy(proxyUri, true);
					webReq.Proxy=proxyObject;
					// Setting GlobalProxySelection.Select changes the default proxy for every
					// later request in the process, not just this one.
					GlobalProxySelection.Select=proxyObject;
                }
				else {
					webReq.Proxy=GlobalProxySelection.GetEmptyWebProxy();
					GlobalProxySelection.Select=GlobalProxySelection.GetEmptyWebProxy();
				}
                // Get response of the HttpWebResponce
                HttpWebResponse webRes = (HttpWebResponse) webReq.GetResponse();

                // Obtain character encoding of the webpage
                Encoding enc;
                try
                {
                    // The charset comes from the Content-Type header, so "text/xml;
                    // charset=\"utf-8\"" gives "utf-8". A missing or unknown name makes
                    // GetEncoding throw, and UTF-8 is used. The reader below can still switch
                    // encoding if the body starts with a byte order mark.
                    enc = Encoding.GetEncoding(Regex.Match(webRes.ContentType, "charset=\"?([^\";]+)", RegexOptions.IgnoreCase).Groups[1].Value);
                }
                catch
                {
                    enc = Encoding.UTF8;
                }

                // Read the Stream of the HttpWebResponce; the reader closes it, and with it the
                // response, even where the read throws midway.
                using (StreamReader iReadStream = new StreamReader (webRes.GetResponseStream(), enc, true))
                {
                    mainContent=iReadStream.ReadToEnd();
                }
            }

            // Process any exception that may occur during receiving
            catch
            {}
            return mainContent;
        }
        /// <summary>
        /// Text collects the decoded body read by the constructor. errMsg holds a failure message,
        /// or "NOT MODIFIED" when the server's copy is not newer than lastModifiedDate.
        /// </summary>
        public String Text = "";
        public String errMsg = "";

        /// <summary>
        /// Does the whole download inside the constructor on the calling thread, so it returns only
        /// after the body is read or the attempt has failed. lastModifiedDate is both input and
        /// output: the body is read only when the response's LastModified is later, and the date is
        /// then replaced by that value. An equal or later stored date leaves Text empty.
        /// </summary>
        public WebFetch(Uri uri, Control control, Uri proxyUri, ref DateTime lastModifiedDate)
        {
            bool error = false;
            // The caption is captured once, so each status message replaces the previous one
            // instead of piling up after it.
            String caption = control.Text;
            HttpWebRequest hwRequest=null;
            control.Text = caption + "Request connection...";
            try
            {
                // A NotSupportedException for an unregistered scheme or a SecurityException is
                // recorded here and skips everything else.
                hwRequest = (HttpWebRequest) WebRequest.Create(uri);
            }
            catch(NotSupportedException ne)
            {
                errMsg = ne.Message;
                error = true;
            }
            catch(System.Security.SecurityException se)
            {
                errMsg = se.Message;
                error = true;
            }
            if(!error)
            {
                HttpWebResponse hwResponse = null;

                if(proxyUri!=null) {
                    control.Text = caption + "Setting proxy...";
					WebProxy webProxy = new WebProxy(proxyUri, true);
					hwRequest.Proxy=webProxy;
					GlobalProxySelection.Select=webProxy;
                }
				else {
					hwRequest.Proxy=GlobalProxySelection.GetEmptyWebProxy();
					GlobalProxySelection.Select=GlobalProxySelection.GetEmptyWebProxy();
				}

                control.Text = caption + "Waiting for response...";
                try
                {
                    // An InvalidOperationException from GetResponse is recorded and skips both the
                    // body and the Close below.
                    hwResponse = (HttpWebResponse) hwRequest.GetResponse();
                }
                catch(InvalidOperationException ioe)
                {
                    errMsg = ioe.Message;
                    error = true;
                }

                // hwResponse is non-null whenever error is false here, since both failure paths
                // set error.
                if(!error && lastModifiedDate.CompareTo(hwResponse.LastModified) < 0)
                {
                    int totaldatacount = 0;
                    bool flag = false;
                    lastModifiedDate = hwResponse.LastModified;

                    // Get HttpWebResponse's Encoding
                    Encoding objEncoding;
                    try
                    {
                        // Same charset lookup as in Fetch. The three caught exceptions cover a
                        // disposed response, an unsupported encoding, and an empty or unknown
                        // name, each falling back to UTF-8.
                        objEncoding = Encoding.GetEncoding(Regex.Match(hwResponse.ContentType, "charset=\"?([^\";]+)", RegexOptions.IgnoreCase).Groups[1].Value);
                    }
                    catch(ObjectDisposedException)
                    {
                        objEncoding = Encoding.UTF8;
                    }
                    catch(NotSupportedException)
                    {
                        objEncoding = Encoding.UTF8;
                    }
                    catch(ArgumentException)
                    {
                        objEncoding = Encoding.UTF8;
                    }

                    int bytecount;
                    // One reader serves every chunk: it keeps what it has buffered beyond the last.
                    StreamReader isStreamReader = new StreamReader(hwResponse.GetResponseStream (), objEncoding, true);
                    while(flag == false)
                    {
                        // Sleep(0) gives up the rest of the time slice between chunks, so other
                        // ready threads can run.
                        Thread.Sleep(0);

                        // Read the Stream of the HttpWebResponce
                        // in chunks of up to 4096 characters
                        char[] buffer = new char[4096];
                        try {
                            // Read returns decoded characters, so bytecount, totaldatacount and
                            // the "Receiving" figure all count characters. A read error keeps what
                            // was received so far and ends the loop with errMsg set.
                            bytecount = isStreamReader.Read(buffer, 0, 4096);
                        }
                        catch(Exception e)
                        {
                            errMsg=e.Message;
                            bytecount = 0;
                            flag = true;
                        }

                        if(bytecount>0)
                        {
                            // Each chunk is appended to Text, so a 10000-character body may arrive
                            // as 4096 + 4096 + 1808.
                            Text+=new string(buffer, 0, bytecount);
                            totaldatacount+=bytecount;
                            control.Text = caption + "Receiving " + totaldatacount + " bytes";
                        }
                        else
                        {
                            // A count of zero means the end of the stream and stops the loop.
                            flag = true;
                        }
                    }
                }
                else if(!error)
                {
                    // Nothing is read in this case, and errMsg carries this exact text for callers
                    // to test.
                    control.Text = caption + "Not modified; closing...";
                    errMsg = "NOT MODIFIED";
                }
                if(!error)
                {
                    // The response is closed on both the read path and the not-modified path,
                    // which also releases its stream.
                    hwResponse.Close();
                }
            }
        }
    }

    /// <summary>
    /// A topmost tool window that rises 15 pixels per 50 ms tick from below the bottom right of the
    /// working area, stays for 60 ticks, then sinks back and closes itself.
    /// </summary>
    public class NotifyForm : System.Windows.Forms.Form
    {
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// primaryPoint is the hidden start position. displayPoint is the current position the
        /// timer moves, and only its Y changes.
        /// </summary>
        private System.Drawing.Point primaryPoint;
        private System.Drawing.Point displayPoint;
        /// <summary>
        /// stayCount counts the ticks spent fully shown, and moveBackward turns true once that
        /// pause is over.
        /// </summary>
        private int stayCount = 0;
        private bool moveBackward = false;
		private System.Windows.Forms.Timer showTimer;
		private System.Windows.Forms.Label lblMsg;

        /// <summary>
        /// Shows the message, starting just below the bottom right of the screen's working area.
        /// </summary>
        public NotifyForm(string msg)
        {
            InitializeComponent();
            this.lblMsg.Text = msg;
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // Placing the top edge at the working area's bottom puts the whole form just outside
            // it, and the timer brings it up from there.
            this.primaryPoint = new Point(workingArea.Right - this.Width, workingArea.Bottom);
            this.displayPoint = this.primaryPoint;
            this.Location = this.primaryPoint;
            this.Show();
            // Starting the timer after Show means the first tick finds the form visible at its
            // start point.
            this.showTimer.Start();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NotifyForm));
			this.showTimer = new System.Windows.Forms.Timer(this.components);
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// showTimer
			// 
			this.showTimer.Interval = 50;
			this.showTimer.Tick += new System.EventHandler(this.showTimer_Tick);
			// 
			// lblMsg
			// 
			this.lblMsg.BackColor = System.Drawing.Color.Transparent;
			this.lblMsg.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.lblMsg.Location = new System.Drawing.Point(56, 16);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(80, 80);
			this.lblMsg.TabIndex = 0;
			// 
			// NotifyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(150, 108);
			this.Controls.Add(this.lblMsg);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "NotifyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "BlogExpress Reader";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
        #endregion
        private void showTimer_Tick(object sender, EventArgs e)
        {
            // Rising phase: while not returning and the offset from the start is less than the
            // form's height plus 30, move up 15 pixels. With a height of 130 that takes 11 ticks
            // and ends 165 pixels up, since offsets only take multiples of 15.
            if (
                (!moveBackward && (primaryPoint.Y - displayPoint.Y) < (this.Size.Height + 30))
                )
            {
                displayPoint.Y-=15;
                this.SetDesktopLocation(displayPoint.X, displayPoint.Y);
            }
            else
            {
                // Hold phase: 60 more ticks, about 3 seconds at the 50 ms interval.
                if(this.stayCount < 60)
                {
                    this.stayCount++;
                }
                else
                {
                    // The first tick after the hold only flips direction. Once moveBackward is set
                    // the rising test above always fails, so every later tick comes here.
                    if (!moveBackward)
                    {
                        moveBackward = true;
                    }
                    else if(moveBackward && (primaryPoint.Y - displayPoint.Y) > 0)
                    {
                        // Offsets are multiples of 15 both ways, so sinking 15 per tick returns
                        // exactly to the start, where the next tick closes the form.
                        displayPoint.Y+=15;
                        this.SetDesktopLocation(displayPoint.X, displayPoint.Y);
                    }
                    else
                    {
                        this.Close();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Start-up window centred on the screen, whose label and progress bar are driven from outside
    /// through Message.
    /// </summary>
    public class splashForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelLoading;
        private System.Windows.Forms.ProgressBar progressBarLoading;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public splashForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(splashForm));
            this.labelLoading = new System.Windows.Forms.Label();
            this.progressBarLoading = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelLoading
            // 
            this.labelLoading.BackColor = System.Drawing.Color.Transparent;
            this.labelLoading.Location = new System.Drawing.Point(8, 248);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(384, 16);
            this.labelLoading.TabIndex = 0;
            this.labelLoading.Text = "Loading...";
            // 
            // progressBarLoading
            // 
            this.progressBarLoading.Location = new System.Drawing.Point(9, 264);
            this.progressBarLoading.Maximum = 80;
            this.progressBarLoading.Name = "progressBarLoading";
            this.progressBarLoading.Size = new System.Drawing.Size(384, 16);
            this.progressBarLoading.TabIndex = 1;
            // 
            // splashForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(400, 288);
            this.Controls.Add(this.progressBarLoading);
            this.Controls.Add(this.labelLoading);
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "splashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BlogExpress";
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Each call shows lbl and advances the bar by its Step. Step is not set here and so keeps
        /// the ProgressBar default of 10: with Maximum 80, eight calls fill the bar, and further
        /// calls leave it full. Refresh repaints at once instead of waiting for the message loop.
        /// </summary>
        public void Message(string lbl)
        {
            this.labelLoading.Text = lbl;
            this.progressBarLoading.PerformStep();
            this.Refresh();
        }
    }
}
