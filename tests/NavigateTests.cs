/*
 * Exercises NavigationActivity. The tests cover opening and closing the drawer by button, swipe
 * and closer, the section each drawer item pushes, the order of effects of the back key, and the
 * collapsing header of the Related section. Top reads the section on top of the activity's stack,
 * so its value changes after each push or pop.
 */
using UnityEngine;
using Xunit;

public class NavigateTests
{
    const string Nav = "Canvas/NavigationActivity";
    const string Bar = Nav + "/MainView/ActionBar/DrawerButton";
    static NavigationActivity Activity { get { return MainMenuManager.Instance.nav; } }
    static string Top { get { return Activity.CurrentSection.name; } }

    [Fact]
    public void TheBarTheDrawerAndItsItemsOpenEachSubActivity()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Bar);
            Assert.True(Activity.showedNavigation);
            Assert.Equal("Show", Activity.drawerAnim.currentState);
            Host.Tap(Bar);
            Assert.False(Activity.showedNavigation);
            // A 600 swipe on the drawer opens it from the main menu.
            Host.Swipe(Nav + "/Drawer", 600);
            Assert.True(Activity.showedNavigation);
            Host.Tap(Nav + "/Closer/Button");
            Assert.False(Activity.showedNavigation);

            // Item i opens opened[i]. Item0 is MainMenu itself, so it pushes nothing and needs no
            // back step.
            string[] opened = { "MainMenu", "Settings", "Terms", "Contact", "Related", "Shop", "ShopDetail", "Notifications", "About" };
            for (int i = 0; i < opened.Length; i++)
            {
                Host.Tap(Bar);
                Host.Tap(Nav + "/Drawer/Items/Item" + i);
                Assert.Equal(opened[i], Top);
                Assert.False(Activity.showedNavigation);
                if (i > 0)
                {
                    // Inside a sub-section the bar button shows the back sprite, and tapping it
                    // pops to MainMenu.
                    Assert.Equal("back", Activity.bar.drawerButton.image.sprite.name);
                    Host.Tap(Bar);
                }
                Assert.Equal("MainMenu", Top);
            }

            Host.Tap(Nav + "/MainView/ActionBar/ShopButton");
            // A second tap on the shop button pushes no second Shop, so the stack holds 2
            // sections, not 3.
            Host.Tap(Nav + "/MainView/ActionBar/ShopButton");
            Assert.Equal("Shop", Top);
            Assert.Equal(2, Activity.sectionStack.Count);
        }
    }

    [Fact]
    public void TheBackKeyClosesTheDrawerThenPopsThenQuits()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Bar);
            Host.Tap(Nav + "/Drawer/Items/Item2");
            Host.Tap(Nav + "/MainView/Terms/Section/PrivacyButton");
            // Terms holds nested sections of its own. The back button of Privacy returns to
            // Section.
            Assert.Equal("Privacy", Activity.CurrentSection.CurrentSection.name);
            Host.Tap(Nav + "/MainView/Terms/Privacy/BackButton");
            Assert.Equal("Section", Activity.CurrentSection.CurrentSection.name);

            // While a sub-section is open, the drawer swipe does not open the drawer.
            Host.Swipe(Nav + "/Drawer", 600);
            Assert.False(Activity.showedNavigation);
            // Escape pops Terms back to MainMenu. With the drawer open, the next escape closes it,
            // and only the escape after that quits.
            Host.Key("Escape");
            Assert.Equal("MainMenu", Top);
            Host.Swipe(Nav + "/Drawer", 600);
            Assert.True(Activity.showedNavigation);
            Host.Key("Escape");
            Assert.False(Activity.showedNavigation);
            Assert.False(StandInPlayer.quit);
            Host.Key("Escape");
            Assert.True(StandInPlayer.quit);
        }
    }

    [Fact]
    public void AVerticalDragCollapsesTheHeaderThenScrollsTheList()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Bar);
            Host.Tap(Nav + "/Drawer/Items/Item4");
            string section = Nav + "/MainView/Related/Section";
            var photo = Host.Find(section + "/Header/Photo").GetComponent<Animator>();
            var list = Host.Find(section + "/List").GetComponent<HeaderScrollableScrollRect>();

            // A horizontal drag leaves the header animation at 0.
            Host.Swipe(section + "/Header", 300, 0);
            Assert.Equal(0f, photo.normalizedTime);

            // A 120 drag sets the photo animation to 0.6, so the header is fully collapsed at 200.
            // The list stays at its top, 1, until then.
            Host.Swipe(section + "/Header", 0, 120);
            Assert.Equal(0.6f, photo.normalizedTime, 3);
            Assert.Equal(1f, list.verticalNormalizedPosition);

            // Once the header is fully collapsed, the rest of the drag scrolls the list.
            Host.Swipe(section + "/Header", 0, 400);
            Assert.Equal(1f, photo.normalizedTime);
            Assert.True(list.verticalNormalizedPosition < 1f);

            // A drag on the list back past its top ends the list's own drag.
            Host.Swipe(section + "/List", 0, -800);
            Assert.Equal(1f, list.verticalNormalizedPosition);
            Assert.False(list.inited);
        }
    }

    [Fact]
    public void TheRootActivityHiddenResetsItsStack()
    {
        using (new Device())
        {
            Host.Start();
            // Popping the root and letting 0.5 s pass hides it, which empties sectionStack.
            Activity.Pop();
            StandInPlayer.Run(0.5f);
            Assert.Empty(Activity.sectionStack);
        }
    }
}
